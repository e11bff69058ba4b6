/*
 * Drives a simulated player through the opening, home, chapter chooser, level panel and loading
 * screens, and checks active scenes, shown objects, sprite names, `Params.Instance` state and the
 * audio log in `speakers`. Each test gets the fresh world that `TestWorld` builds. Most tests
 * begin with `StartPlayer`, which returns a player already on the home screen. Tests that need
 * saved progress either write record files before the game starts or call
 * `RecordManager.Instance`, and then start a new player so the records are read back from disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TestWorld
{
    [Fact]
    public void OpeningShowsTheStartSceneWhenItsAnimationEnds()
    {
        // Built directly instead of through `StartPlayer` so the opening is still running. At 1.5
        // s of simulated time it is still active, and by 2.1 s the start scene has replaced it.
        var player = new Player(persistent, new StringWriter());
        player.Wait(1.5f);
        Assert.Equal("Opening", SceneManager.GetActiveScene().name);
        player.Wait(0.6f);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.True(player.Find("HomeCanvas").activeSelf);
    }

    [Fact]
    public void StartButtonPulsesHoldsWhileHoveredAndOpensTheChooser()
    {
        Player player = StartPlayer();
        Transform button = player.Find("HomeCanvas/btnStart").transform;
        // The start button pulses on its own, so 0.3 s in its scale sits strictly between rest and
        // full size.
        player.Wait(0.3f);
        Assert.InRange(button.localScale.x, 1.05f, 1.2f);
        // While the pointer hovers, the pulse stops at the full scale of 1.2 after a second.
        player.Enter("HomeCanvas/btnStart");
        player.Wait(1);
        Assert.Equal(1.2f, button.localScale.x);

        player.Click("HomeCanvas/btnStart");
        Assert.False(player.Find("HomeCanvas").activeSelf);
        Assert.True(player.Find("ChooseCanvas").activeSelf);

        // Reloading the start scene after the chooser was opened must come back to the chooser
        // rather than the home canvas. Waiting 3 s covers the pass through the loading scene.
        Params.Instance.LoadScene("Start");
        player.Wait(3);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.False(player.Find("HomeCanvas").activeSelf);
        Assert.True(player.Find("ChooseCanvas").activeSelf);
    }

    [Fact]
    public void ChapterTabMakesItsChapterCurrentAndRedrawsTheGrid()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        // With the shipped data, chapter 1 draws 17 level tiles and chapter 2 draws 2.
        Assert.Equal(17, player.Find(Grid).transform.childCount);

        // The short wait lets the tab's redraw finish before the background, tab sprites and grid
        // are checked.
        player.Click(Panel + "btnTitleCho/btn2");
        player.Wait(0.1f);
        Assert.Equal(2, Params.Instance.chapter);
        Assert.Equal("chapter_back2", SpriteOf(player, Chooser + "imgBg"));
        Assert.Equal("tab_chosen", SpriteOf(player, Panel + "btnTitleCho/btn2"));
        Assert.Equal("tab_empty", SpriteOf(player, Panel + "btnTitleCho/btn1"));
        Assert.Equal(2, player.Find(Grid).transform.childCount);
        Assert.Equal("第二章", player.Find(Panel + "btnTitleCho/btn2/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void ChapterArrowsPageThroughChaptersAndHideAtTheEnds()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        // The chooser opens on the first page, where there is nothing to the left.
        Assert.False(player.Find(Panel + "btnLeft").activeSelf);

        // The first page holds tabs 1 to 3, so paging right puts the fourth chapter on tab 1. The
        // page's unused tabs are hidden, and that chapter becomes current.
        player.Click(Panel + "btnRight");
        Assert.Equal("第四章", player.Find(Panel + "btnTitleCho/btn1/Text").GetComponent<Text>().text);
        Assert.False(player.Find(Panel + "btnTitleCho/btn2").activeSelf);
        Assert.True(player.Find(Panel + "btnLeft").activeSelf);
        Assert.False(player.Find(Panel + "btnRight").activeSelf);
        Assert.Equal(4, Params.Instance.chapter);

        // Paging back makes the first tab of the page current, which is chapter 1, not the chapter
        // that was current before.
        player.Click(Panel + "btnLeft");
        Assert.Equal(1, Params.Instance.chapter);
        Assert.True(player.Find(Panel + "btnTitleCho/btn3").activeSelf);
    }

    [Fact]
    public void PageIsClampedToTheChaptersThereAre()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        ChapterChoose chooser = player.Find(Chooser).GetComponent<ChapterChoose>();
        // Arguments well past either end are clamped: 5 lands on the last chapter (4) and -5 on
        // the first (1).
        chooser.ChangeChapterPage(5);
        Assert.Equal(4, Params.Instance.chapter);
        chooser.ChangeChapterPage(-5);
        Assert.Equal(1, Params.Instance.chapter);
    }

    [Fact]
    public void ChooserOpensOnThePageHoldingTheStoredChapter()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        // The chosen chapter is kept in `Params` across scene loads, so the chooser reopens on the
        // page that holds chapter 2 with its tab marked. After paging right, chapter 4 is stored
        // and a reload opens the second page.
        player.Click(Panel + "btnTitleCho/btn2");
        Params.Instance.LoadScene("Start");
        player.Wait(3);
        Assert.Equal("第一章", player.Find(Panel + "btnTitleCho/btn1/Text").GetComponent<Text>().text);
        Assert.Equal(2, Params.Instance.chapter);
        Assert.Equal("tab_chosen", SpriteOf(player, Panel + "btnTitleCho/btn2"));
        Assert.Equal(2, player.Find(Grid).transform.childCount);

        player.Click(Panel + "btnRight");
        Params.Instance.LoadScene("Start");
        player.Wait(3);
        Assert.Equal("第四章", player.Find(Panel + "btnTitleCho/btn1/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void LevelTilesShowNumbersLocksAndStars()
    {
        // Seeds chapter 1 sections 1 to 10: section 1 with two stars, the rest with one. Section
        // 11 is therefore the first unplayed level, and it is open because section 10 has a star.
        // Section 12 stays locked.
        Records(Enumerable.Range(1, 10).Select(s => (1, s, s == 1 ? 2 : 1)).ToArray());
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");

        Assert.Equal(new[] { "star_full", "star_full", "star_empty" },
            new[] { 1, 2, 3 }.Select(i => SpriteOf(player, Tile(1) + "/imgGameLevelStar" + i)));
        Assert.Equal("lvNum1", SpriteOf(player, Tile(1) + "/imgGameLevel"));
        // A two-digit level number uses a left and a right digit image. For 11, both show the same
        // digit sprite.
        Assert.Equal(new[] { "lvNum1", "lvNum1" }, new[] { "L", "R" }.Select(s => SpriteOf(player, Tile(11) + "/imgGameLevel" + s)));
        Assert.False(player.Find(Tile(11) + "/lock").activeSelf);
        Assert.True(player.Find(Tile(12) + "/lock").activeSelf);

        // A locked tile shows a message with a back button and never opens the go panel. An open
        // tile opens it and stores its section.
        player.Click(Tile(12));
        Assert.Equal("关卡未解锁!", player.Find("MessageCanvas/Message/Text").GetComponent<Text>().text);
        Assert.True(player.Find("MessageCanvas/Message/Back").activeSelf);
        Assert.False(player.Find("GoCanvas").activeSelf);

        player.Click(Tile(11));
        Assert.True(player.Find("GoCanvas").activeSelf);
        Assert.Equal(11, Params.Instance.section);

        player.Click(Panel + "btnDown");
        // The page-down button plays the page-switch sound. Only the last line of the audio log is
        // checked, so earlier sounds do not matter.
        Assert.EndsWith("play sound_switch_page", speakers.ToString().Trim());
    }

    [Fact]
    public void FirstLevelOfAChapterOpensWithAStarOnTheLastLevelBefore()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        player.Click(Panel + "btnTitleCho/btn2");
        Assert.True(player.Find(Tile(1) + "/lock").activeSelf);

        // The first level of chapter 2 unlocks only once chapter 1's last level (17) has a star.
        // Winning level 16, even with 3 stars, is not enough. Clicking tab 1 and then tab 2 forces
        // the grid to redraw with the new records.
        RecordManager.Instance.GameSuccess(1, 16, 3);
        player.Click(Panel + "btnTitleCho/btn1");
        player.Click(Panel + "btnTitleCho/btn2");
        Assert.True(player.Find(Tile(1) + "/lock").activeSelf);

        RecordManager.Instance.GameSuccess(1, 17, 1);
        player.Click(Panel + "btnTitleCho/btn1");
        player.Click(Panel + "btnTitleCho/btn2");
        Assert.False(player.Find(Tile(1) + "/lock").activeSelf);
        Assert.True(player.Find(Tile(2) + "/lock").activeSelf);
    }

    [Fact]
    public void DraggingTheGridSnapsItToARow()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        // A 100-unit drag does not stay where it was released. After a second of snapping, the
        // grid rests at the row position 131.
        player.Drag(Grid, 100);
        player.Wait(1);
        Assert.Equal(131f, player.Find(Grid).transform.localPosition.y);
    }

    [Fact]
    public void SnapRoundsWithTheDragAndLeavesRowsPastTheEndAlone()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        Transform grid = player.Find(Grid).transform;
        player.Drag(Grid, 100);
        player.Wait(1);
        // From the 131 row, a -30 drag settles back at 0. A 150 drag from 0 is then left at 150
        // instead of being moved to a row.
        player.Drag(Grid, -30);
        player.Wait(1);
        Assert.Equal(0f, grid.localPosition.y);

        player.Drag(Grid, 150);
        player.Wait(1);
        Assert.Equal(150f, grid.localPosition.y);
    }

    [Fact]
    public void GoPanelShowsTheLevelAndTopScoreThenStartsOrCloses()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        player.Click(Tile(1));
        // Level 1 has a single digit, so only the middle title digit is used and the left one is
        // hidden. The score shows the digits 9 and 0, and the last two digit slots have no sprite.
        Assert.Equal("gameLvNum1", SpriteOf(player, "GoCanvas/smallGameStartBg/Title/NM"));
        Assert.False(player.Find("GoCanvas/smallGameStartBg/Title/NL").activeSelf);
        string numbers = "GoCanvas/smallGameStartBg/imgScore/numbers/n";
        Assert.Equal(new[] { "scoreNum9", "scoreNum0", null, null }, new[] { 1, 2, 3, 4 }.Select(i => SpriteOf(player, numbers + i)));

        player.Click("GoCanvas/smallGameStartBg/btnClose");
        Assert.False(player.Find("GoCanvas").activeSelf);

        player.Click(Tile(1));
        // Go passes through the loading scene, with `Main` stored as the scene to show next.
        player.Click("GoCanvas/smallGameStartBg/btnGo");
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Equal("Main", Params.Instance.nextSceneName);
    }

    [Fact]
    public void LoadingRunsItsBarToFullThenShowsTheTarget()
    {
        Player player = StartPlayer();
        // Half a second into a load, the bar is partly filled. The marker follows it on x = -300 +
        // 600 × value, so a value of 0.5 puts it at 0. After 3 more seconds, the target scene is
        // active.
        Params.Instance.LoadScene("Start");
        player.Wait(0.5f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Slider bar = player.Find("LoadingCanvas/Slider").GetComponent<Slider>();
        Transform marker = player.Find("LoadingCanvas/imgMarker").transform;
        Assert.InRange(bar.value, 0.1f, 0.9f);
        Assert.Equal(-300 + 600 * bar.value, marker.localPosition.x, 3);
        player.Wait(3);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ExitButtonQuits()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnExit");
        Assert.True(player.Quit);
    }

    [Fact]
    public void EscapeOnTheStartSceneQuits()
    {
        Player player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        Assert.False(player.Quit);
        // Escape quits from the start scene even when the chooser, not the home canvas, is
        // showing.
        player.Key("Escape");
        Assert.True(player.Quit);
    }

    [Fact]
    public void MenuMusicLoopsAndTogglesMuteMusicAndSounds()
    {
        Player player = StartPlayer();
        AudioSource music = player.Find("Managers").GetComponent<AudioSource>();
        Assert.Equal("music_title", music.clip.name);
        Assert.True(music.isPlaying && music.loop);

        // Muting music sets the volume to 0 but keeps the clip playing. A second click restores
        // full volume.
        player.Click("HomeCanvas/tglMusic");
        Assert.Equal(0, music.volume);
        Assert.True(music.isPlaying);
        player.Click("HomeCanvas/tglMusic");
        Assert.Equal(1, music.volume);

        // With sounds toggled off, the log is cleared, and neither opening the chooser nor paging
        // writes any play line.
        player.Click("HomeCanvas/tglSound");
        speakers.GetStringBuilder().Clear();
        player.Click("HomeCanvas/btnStart");
        Assert.Equal("", speakers.ToString());
        player.Click(Panel + "btnRight");
        Assert.Equal("", speakers.ToString());
    }

    [Fact]
    public void StarsWonAreSavedAndReadBackAtTheNextStart()
    {
        Player player = StartPlayer();
        // A win is written to `record/record.xml` under the persistent folder at once. The second
        // player reads it back: level 1 shows its second star, and level 2 is unlocked.
        RecordManager.Instance.GameSuccess(1, 1, 2);
        Assert.True(File.Exists(Path.Combine(persistent, "record", "record.xml")));

        player = StartPlayer();
        player.Click("HomeCanvas/btnStart");
        Assert.Equal("star_full", SpriteOf(player, Tile(1) + "/imgGameLevelStar2"));
        Assert.False(player.Find(Tile(2) + "/lock").activeSelf);
    }

    [Fact]
    public void RecordsKeepOnlyBetterStarsAndFinishedGuides()
    {
        StartPlayer();
        // A later, worse result does not lower the stored stars (3 then 1 keeps 3). A win with 0
        // stars is stored as 0. Ending a guide marks only that guide as done, and all of it
        // survives a restart.
        RecordManager.Instance.GameSuccess(1, 2, 3);
        RecordManager.Instance.GameSuccess(1, 2, 1);
        RecordManager.Instance.GameSuccess(1, 3, 0);
        RecordManager.Instance.EndGuide(GuideEnum.GUIDE_CAT);

        StartPlayer();
        Assert.Equal(3, RecordManager.Instance.GetHistoryStar(1, 2));
        Assert.Equal(0, RecordManager.Instance.GetHistoryStar(1, 3));
        Assert.True(RecordManager.Instance.IsGuideDone(GuideEnum.GUIDE_CAT));
        Assert.False(RecordManager.Instance.IsGuideDone(GuideEnum.GUIDE_FIRE));
    }
}
