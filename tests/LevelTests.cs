/*
 * Drives the Main scene level from start to result panel. It covers the grid and food buttons,
 * placing, rotating, cooking and burning food, serving customers, combo and score, stars, the bin,
 * hearts, pause, ending and loss of window focus. The Clock and Score helpers read digit sprites
 * and keep the last character of each sprite name. Tests start a level through TestWorld's
 * PlayLevel and data builders, then drive the player with waits and pointer events. They assert on
 * scene objects, on the GameManager, RoleManager, Params and RecordManager singletons, and on the
 * speakers log of played sounds.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : TestWorld
{
    /// <summary>
    /// Takes the last character of the four digit sprite names M1, M2, S1 and S2, so one minute
    /// reads "0100".
    /// </summary>
    static string Clock(Player player) => string.Concat(new[] { "M1", "M2", "S1", "S2" }
        .Select(d => SpriteOf(player, Play + "imgTime/numTime/" + d).Last()));

    /// <summary>
    /// The ?. lets missing digit sprites add nothing, so a score of 0 reads "0" and 90 reads "90"
    /// instead of four digits.
    /// </summary>
    static string Score(Player player) => string.Concat(Enumerable.Range(1, 4)
        .Select(i => SpriteOf(player, Play + "imgScoreBar/imgScore/numScore/Num" + i)?.Last()));

    [Fact]
    public void LevelStartsWithItsGridButtonsScoreReadyGoClockAndCustomers()
    {
        Guides(AllGuides);
        Player player = StartPlayer();
        // The level is reached through the real menus: home, chapter tile 1, then Go.
        player.Click("HomeCanvas/btnStart");
        player.Click(Tile(1));
        player.Click("GoCanvas/smallGameStartBg/btnGo");
        // Three seconds in, ReadyGo is still showing and the game has not started.
        player.Wait(3);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.NotNull(player.Find(Play + "ReadyGo(Clone)"));
        Assert.False(GameManager.Instance.boGaming);
        Assert.Equal("music_chapter1", player.Find("Managers").GetComponent<AudioSource>().clip.name);

        player.Wait(2);
        Assert.True(GameManager.Instance.boGaming);
        Transform canvas = player.Find("PlayCanvas").transform;
        // The grid has 45 cells. mappos x runs to 8 and y to 4, so it is 9 columns by 5 rows, with
        // blocked cells at (4, 0) and (2, 3).
        Assert.Equal(45, Enumerable.Range(0, canvas.childCount).Count(i => canvas.GetChild(i).GetComponent<Cell>() != null));
        Assert.True(player.Find(CellAt(4, 0)).GetComponent<Cell>().boBlock);
        Assert.True(player.Find(CellAt(2, 3)).GetComponent<Cell>().boBlock);
        Assert.False(player.Find(CellAt(0, 0)).GetComponent<Cell>().boBlock);
        Assert.NotNull(player.Find(Button(3, 3)));
        // Slot 4 is empty and there is no right arrow, so the default level's foods fit on one
        // page.
        Assert.Equal(0, player.Find(Play + "FoodButtons/slot4").transform.childCount);
        Assert.False(player.Find(Play + "FoodButtons/btnRight").activeSelf);
        Assert.Equal("0", Score(player));
        Assert.Equal("0100", Clock(player));
        player.Wait(1);
        // The clock counts down from 01:00 to 00:59 in a second.
        Assert.Equal("0059", Clock(player));

        Assert.Equal(3, Wanted(player, 1).Length);
        Assert.True(player.Find(Seat(1) + "/imgHeart1/imgHeart3").activeSelf);
        // Seat 2 has no orders at first and gets three about five seconds later.
        Assert.Empty(Wanted(player, 2));
        player.Wait(5);
        Assert.Equal(3, Wanted(player, 2).Length);

        // a Main scene started with no Params falls back to level 1-1
        typeof(Singleton<Params>).GetProperty("Instance").SetValue(null, null);
        // Loading Main directly after the Params instance is nulled still reaches a running game.
        SceneManager.LoadScene("Main");
        player.Wait(5);
        Assert.True(GameManager.Instance.boGaming);
    }

    [Fact]
    public void FoodButtonsShowFourAPageWithArrows()
    {
        Guides(AllGuides);
        // Six foods give a first page of four, with the left arrow hidden there.
        Player player = PlayLevel(1, DataFolder(("Chapter", Level(1, 1, foods: "1,2,3,4,5,6"))));
        Assert.NotNull(player.Find(Button(4, 4)));
        Assert.False(player.Find(Play + "FoodButtons/btnLeft").activeSelf);

        // The second page shows the remaining two foods, leaves slot 3 empty, shows the left arrow
        // and hides the right one.
        player.Click(Play + "FoodButtons/btnRight");
        Assert.NotNull(player.Find(Button(2, 6)));
        Assert.Equal(0, player.Find(Play + "FoodButtons/slot3").transform.childCount);
        Assert.True(player.Find(Play + "FoodButtons/btnLeft").activeSelf);
        Assert.False(player.Find(Play + "FoodButtons/btnRight").activeSelf);
    }

    [Fact]
    public void PressingAButtonMakesAFoodThatIsPlacedOnFreeCellsOrThrownAway()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        // Pressing button 3 creates food3, which follows the hovered cell.
        player.Down(Button(3, 3));
        player.Mouse(CellAt(1, 1));
        GameObject food = player.Find(Play + "food3(Clone)");
        Assert.Equal(player.Find(CellAt(1, 1)).transform.localPosition, food.transform.localPosition);
        // food3 covers the hovered cell and the one below it: (1, 2) turns usedColor, while (1, 3)
        // stays freeColor.
        Assert.Equal(Cell.usedColor, player.Find(CellAt(1, 2)).GetComponent<Image>().color);
        Assert.Equal(Cell.freeColor, player.Find(CellAt(1, 3)).GetComponent<Image>().color);
        // Hovering (2, 2) puts the footprint's second cell on blocked (2, 3), which shows
        // errorColor.
        player.Mouse(CellAt(2, 2));
        Assert.Equal(Cell.errorColor, player.Find(CellAt(2, 3)).GetComponent<Image>().color);
        player.Mouse(CellAt(1, 1));
        // On release the footprint cells are marked used and go back to normalColor.
        player.Up();
        Assert.True(player.Find(CellAt(1, 2)).GetComponent<Cell>().boUsed);
        Assert.Equal(Cell.normalColor, player.Find(CellAt(1, 2)).GetComponent<Image>().color);

        // Releasing over blocked (4, 0) throws the new food away.
        Place(player, 1, 1, 4, 0);
        Assert.Throws<PlayerException>(() => player.Find(Play + "food1(Clone)"));
    }

    [Fact]
    public void TheWholeFootprintMustBeOnFreeCells()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        Place(player, 1, 1, 1, 1);
        // A fire is started on (6, 1) so an occupied-by-fire cell can be tested too.
        player.Find(CellAt(6, 1)).GetComponent<Cell>().TriggerFire();
        // Each target fails for a different reason. (3, 4) puts the second cell off the grid. (2,
        // 2) hits blocked (2, 3). (1, 0) hits the food at (1, 1). (6, 0) hits the fire at (6, 1).
        foreach (var (col, row) in new[] { (3, 4), (2, 2), (1, 0), (6, 0) })
        {
            Place(player, 3, 3, col, row);
            Assert.Throws<PlayerException>(() => player.Find(Play + "food3(Clone)"));
        }
        // Failed placements leave no cells marked used.
        Assert.False(player.Find(CellAt(2, 2)).GetComponent<Cell>().boUsed);
        Assert.False(player.Find(CellAt(1, 0)).GetComponent<Cell>().boUsed);
        // At (0, 3) both cells (0, 3) and (0, 4) are free, so the placement succeeds.
        Place(player, 3, 3, 0, 3);
        Assert.True(player.Find(CellAt(0, 4)).GetComponent<Cell>().boUsed);
    }

    [Fact]
    public void ARotatedButtonPlacesRotatedFood()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        // One rotation turns the footprint sideways: from (2, 1) it covers (3, 1) instead of (2,
        // 2).
        player.Send(Button(3, 3), "RotateOnce");
        Place(player, 3, 3, 2, 1);
        Assert.True(player.Find(CellAt(3, 1)).GetComponent<Cell>().boUsed);
        Assert.False(player.Find(CellAt(2, 2)).GetComponent<Cell>().boUsed);

        // A second rotation points the footprint upward: from (5, 4) it covers (5, 3), and the
        // food is turned 180 degrees.
        player.Send(Button(3, 3), "RotateOnce");
        Place(player, 3, 3, 5, 4);
        Assert.True(player.Find(CellAt(5, 3)).GetComponent<Cell>().boUsed);
        Assert.Equal(180f, player.Find(Play + "food3(Clone)[1]").transform.localRotation.eulerAngles.z, 3);
    }

    [Fact]
    public void PlacedFoodCooksThenBurns()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        Place(player, 1, 1, 0, 0);
        GameObject food = player.Find(Play + "food1(Clone)");
        // food1's counter starts at 3.
        Assert.Equal("3", player.Find(Play + "food1(Clone)/SingleCounting/Text").GetComponent<Text>().text);
        player.Wait(2);
        Assert.Equal("food1_raw", food.GetComponent<Image>().sprite.name);
        // At 3.1 s the food is done, and the counter's slider shows the done background.
        player.Wait(1.1f);
        Assert.Equal("food1_done", food.GetComponent<Image>().sprite.name);
        Assert.Equal("done_back", SpriteOf(player, Play + "food1(Clone)/SingleCounting/Slider/Background"));
        // By about 9.1 s it is burnt and the counter is hidden.
        player.Wait(6);
        Assert.Equal("food1_burnt", food.GetComponent<Image>().sprite.name);
        Assert.False(player.Find(Play + "food1(Clone)/SingleCounting").activeSelf);
    }

    [Fact]
    public void ServingTheRightDishScoresAndAWrongOneCostsAHeart()
    {
        Guides(AllGuides);
        Player player = PlayLevel(1, DataFolder(OnlyFood1));
        Place(player, 1, 1, 0, 0);
        Place(player, 2, 2, 1, 0);
        player.Wait(3.1f);

        // While carried, the food follows the pointer in canvas coordinates centred on (960, 540):
        // screen (300, 300) becomes (-660, -240).
        player.Down(Play + "food1(Clone)");
        player.Mouse(300, 300);
        Assert.Equal(new Vector3(300 - 960, 300 - 540, 0), player.Find(Play + "food1(Clone)").transform.localPosition);
        // Hovering a customer swaps the customer icon to the role_over material.
        player.Enter(Seat(1));
        Assert.Equal("role_over", player.Find(Seat(1) + "/imgRoleIcon1").GetComponent<Image>().material.name);
        // Serving one order removes it, adds 10, and frees the food's cell.
        player.Up();
        Assert.Equal(new[] { 1, 1 }, Wanted(player, 1));
        Assert.Equal("+ 10", player.Find(Seat(1) + "/PointArea(Clone)/PointBase").GetComponent<Text>().text);
        Assert.Equal(10, GameManager.Instance.scoreController.score);
        Assert.False(player.Find(CellAt(0, 0)).GetComponent<Cell>().boUsed);

        // A wrong dish leaves the orders and score unchanged, takes heart 3, sets the icon
        // animator state to 12, and resets the combo to -1.
        Serve(player, Play + "food2(Clone)", 1);
        Assert.Equal(new[] { 1, 1 }, Wanted(player, 1));
        Assert.Equal(10, GameManager.Instance.scoreController.score);
        Assert.False(player.Find(Seat(1) + "/imgHeart1/imgHeart3").activeSelf);
        Assert.Equal(12, player.Find(Seat(1) + "/imgRoleIcon1").GetComponent<Animator>().GetInteger("state"));
        Assert.Equal(-1, RoleManager.Instance.comboNum);

        // After 5.7 s the point popups are mid-fade, and the gold and base texts share one alpha.
        player.Wait(5.7f);
        Color gold = player.Find(Seat(1) + "/PointArea(Clone)/PointGold").GetComponent<Text>().color;
        Assert.InRange(gold.a, 0.01f, 0.9f);
        Assert.Equal(player.Find(Seat(1) + "/PointArea(Clone)/PointBase").GetComponent<Text>().color.a, gold.a);
    }

    [Fact]
    public void FoodDroppedElsewhereOrBurntGoesBackToItsPlace()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        Place(player, 1, 1, 3, 1);
        // Food dropped away from any customer returns to its cell position.
        player.Wait(3.5f);
        Vector3 place = player.Find(CellAt(3, 1)).transform.localPosition;
        player.Down(Play + "food1(Clone)");
        player.Mouse(100, 900);
        player.Up();
        Assert.Equal(place, player.Find(Play + "food1(Clone)").transform.localPosition);

        // After 9.5 s in all the food is burnt. Serving it is refused, it goes back to its cell,
        // and all three orders remain.
        player.Wait(6);
        Serve(player, Play + "food1(Clone)", 1);
        Assert.Equal(place, player.Find(Play + "food1(Clone)").transform.localPosition);
        Assert.Equal(3, Wanted(player, 1).Length);
    }

    [Fact]
    public void ABurntFoodDroppedOnACustomerLeavesNoCustomerChosen()
    {
        Guides(AllGuides);
        Player player = PlayLevel(1, DataFolder(OnlyFood1));
        // The first food is done at 3.1 s. The second is placed then, so after 6.5 s more the
        // first is burnt and the second is done.
        Place(player, 1, 1, 0, 0);
        player.Wait(3.1f);
        Place(player, 1, 1, 1, 0);
        player.Wait(6.5f);
        Serve(player, Play + "food1(Clone)", 1);
        GameObject done = player.Find(Play + "food1(Clone)");
        // The done food is dropped away from any seat and goes back to (1, 0) with no score. The
        // earlier burnt drop on seat 1 therefore left no seat chosen.
        player.Down(Play + "food1(Clone)");
        player.Mouse(300, 300);
        player.Up();
        Assert.Equal(player.Find(CellAt(1, 0)).transform.localPosition, done.transform.localPosition);
        Assert.Equal(0, GameManager.Instance.scoreController.score);
    }

    [Fact]
    public void ACustomerServedEveryOrderLeavesAndAnotherComesWhileTheComboAddsUp()
    {
        Guides(AllGuides);
        Player player = PlayLevel(1, DataFolder(OnlyFood1));
        for (int i = 0; i < 3; i++)
            Place(player, 1, 1, i, 0);
        player.Wait(3.1f);
        Serve(player, Play + "food1(Clone)", 1);
        Serve(player, Play + "food1(Clone)", 1);
        Assert.Equal("combo_1", SpriteOf(player, Play + "imgCombo/N1"));
        // The log is cleared here so the customer arrival sound can only come from the third
        // serve.
        speakers.GetStringBuilder().Clear();
        Serve(player, Play + "food1(Clone)", 1);
        // combo 1 and 2 add 5 and 10, and the third serve adds 2 for the combo before it
        Assert.Equal(30 + 5 + 10 + 2, GameManager.Instance.scoreController.score);
        Assert.Equal("combo_2", SpriteOf(player, Play + "imgCombo/N1"));
        Assert.Equal("+ 10", player.Find(Seat(1) + "/PointArea(Clone)[2]/PointCombo").GetComponent<Text>().text);
        Assert.Contains("play sound_custom_come", speakers.ToString());
        // The customer who got every order leaves, and some seat then has a fresh set of three
        // orders.
        Assert.Contains(new[] { 1, 2, 3 }, seat => Wanted(player, seat).Length == 3);
    }

    [Fact]
    public void StarsComeFromTheThreeThresholds()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        ScoreControl score = GameManager.Instance.scoreController;
        // A score of 45 reaches the first star: the sliders read 1, 0.5 and 0, and only star 1 is
        // full.
        GameManager.Instance.ChangeScore(45);
        Assert.Equal(1, score.star);
        Assert.Equal(new[] { 1f, 0.5f, 0f }, Enumerable.Range(1, 3).Select(i => player.Find(Play + "imgScoreBar/imgExpLine/Slider" + i).GetComponent<Slider>().value));
        Assert.True(player.Find(Play + "imgScoreBar/imgExpLine/imgStar1/imgStarFull1").activeSelf);
        Assert.False(player.Find(Play + "imgScoreBar/imgExpLine/imgStar2/imgStarFull1").activeSelf);
        // A score of 90 gives three stars.
        GameManager.Instance.ChangeScore(45);
        Assert.Equal(3, score.star);
        Assert.Equal("90", Score(player));
        // Score clamps at 0 rather than going negative, and the stars drop back to 0.
        GameManager.Instance.ChangeScore(-200);
        Assert.Equal(0, score.score);
        Assert.Equal(0, score.star);
    }

    [Fact]
    public void CarriedFoodOverTheBinSlidesItOutAndIsThrownAway()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        Place(player, 1, 1, 0, 0);
        player.Wait(3.5f);
        player.Down(Play + "food1(Clone)");
        // The bin range appears only while food is carried.
        Assert.True(player.Find(Play + "binRange").activeSelf);
        // Hovering the bin slides it up from y -450 to -330 over half a second.
        player.Enter(Play + "binRange");
        player.Wait(0.5f);
        Assert.Equal(new Vector3(800, -330, 0), player.Find(Play + "imgBin").transform.localPosition);
        // Releasing over the bin destroys the food, frees its cell and slides the bin back down.
        player.Up();
        Assert.Throws<PlayerException>(() => player.Find(Play + "food1(Clone)"));
        Assert.False(player.Find(CellAt(0, 0)).GetComponent<Cell>().boUsed);
        player.Wait(0.5f);
        Assert.Equal(new Vector3(800, -450, 0), player.Find(Play + "imgBin").transform.localPosition);
    }

    [Fact]
    public void AnUnservedCustomerLosesHeartsLeavesAndTheSeatFillsAgain()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        Role role = player.Find(Seat(1)).GetComponent<Role>();
        // After 10.1 s unserved, the customer has lost one heart.
        player.Wait(10.1f);
        Assert.False(player.Find(Seat(1) + "/imgHeart1/imgHeart3").activeSelf);
        Assert.True(player.Find(Seat(1) + "/imgHeart1/imgHeart2").activeSelf);
        // The combo is raised so the reset on leaving can be seen.
        RoleManager.Instance.AddCombo();
        RoleManager.Instance.AddCombo();
        // At 30.1 s the customer leaves unhappy: the combo resets and the icon animator plays
        // state 10.
        player.Wait(20);
        Assert.False(role.hasRole);
        Assert.Equal(-1, RoleManager.Instance.comboNum);
        // The role id stays set until the leave animation ends 1.5 s later.
        Assert.NotEqual(0, role.currentRoleId);
        Animator animator = player.Find(Seat(1) + "/imgRoleIcon1").GetComponent<Animator>();
        Assert.Equal(10, animator.GetInteger("state"));
        player.Wait(1.5f);
        Assert.Equal(0, animator.GetInteger("state"));
        Assert.Equal(0, role.currentRoleId);
        // The empty seat fills again within 3 s.
        player.Wait(3);
        Assert.True(role.hasRole);
    }

    [Fact]
    public void PauseStopsTheLevelAndResumeStartsItAgain()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        Place(player, 3, 3, 0, 0);
        player.Wait(1.1f);
        // With the game paused, the clock, the food counter, the fan rotation and the customer
        // animator all stay still for 3 s.
        player.Click(Play + "btnPause");
        Assert.True(player.Find("CoverCanvas").activeSelf);
        string clock = Clock(player);
        Text counting = player.Find(Play + "food3(Clone)/SingleCounting/Text").GetComponent<Text>();
        string left = counting.text;
        float fan = player.Find(Play + "imgFan").transform.localRotation.eulerAngles.z;
        player.Wait(3);
        Assert.Equal(clock, Clock(player));
        Assert.Equal(left, counting.text);
        Assert.Equal(fan, player.Find(Play + "imgFan").transform.localRotation.eulerAngles.z);
        Assert.Equal(0, player.Find(Seat(1) + "/imgRoleIcon1").GetComponent<Animator>().speed);

        // After resume, the clock and counter move again and the animator speed returns to 1.
        player.Click("CoverCanvas/btnResume");
        Assert.False(player.Find("CoverCanvas").activeSelf);
        player.Wait(2);
        Assert.NotEqual(clock, Clock(player));
        Assert.NotEqual(left, counting.text);
        Assert.Equal(1, player.Find(Seat(1) + "/imgRoleIcon1").GetComponent<Animator>().speed);
    }

    [Fact]
    public void EndButtonGoesBackToTheChooser()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        player.Click(Play + "btnEnd");
        // btnEnd goes through the Loading scene, then back to Start.
        player.Wait(1);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        player.Wait(3);
        BackOnTheChooser(player);
    }

    /// <summary>
    /// Checks the Start scene with the chooser open and the title music playing.
    /// </summary>
    static void BackOnTheChooser(Player player)
    {
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.True(player.Find("ChooseCanvas").activeSelf);
        Assert.Equal("music_title", player.Find("Managers").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void EscapeEndsTheLevel()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        // Escape leaves the level for Loading at once and does not quit the application.
        player.Key("Escape");
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.False(player.Quit);
    }

    [Fact]
    public void TimeUpWithAStarShowsTheSuccessPanelAndSavesTheRecord()
    {
        Guides(AllGuides);
        // Level 1-1 with 20 and star thresholds 10, 40 and 90.
        Player player = PlayLevel(1, DataFolder(("Chapter", Level(1, 1, 20, "10,40,90"))));
        // Serving the first order of seat 1 earns enough score for one star.
        int food = Wanted(player, 1)[0];
        Place(player, food, food, 0, 0);
        player.Wait(4.1f);
        Serve(player, Play + "food" + food + "(Clone)", 1);
        string score = GameManager.Instance.scoreController.score.ToString();
        speakers.GetStringBuilder().Clear();
        // The 17 s wait runs past time up; eleven countdown sounds play, then the success sound.
        player.Wait(17);
        Assert.Equal(11, Regex.Matches(speakers.ToString(), "play sound_count_down").Count);
        Assert.Contains("play sound_game_success", speakers.ToString());
        string end = "ResultCanvas/EndPanel/";
        Assert.True(player.Find(end).activeSelf);
        Assert.Equal("lvNum1", SpriteOf(player, end + "imgSettlementbg/imgLv/imgLvNum/Middle"));
        // Score digits fill sprites from the left, and the unused digit sprites are null.
        Assert.Equal(score.Select(d => "scoreNum" + d).Concat(new string[] { null, null }), Enumerable.Range(1, 4).Select(i => SpriteOf(player, end + "imgSettlementScore/imgScore/imgScoreNums/score" + i)));
        Assert.Equal(new[] { "star_full", "star_empty", "star_empty" }, Enumerable.Range(1, 3).Select(i => SpriteOf(player, end + "imgSettlementStar/imgStar" + i)));
        // The star is saved, and record.xml is written under the persistent folder.
        Assert.Equal(1, RecordManager.Instance.GetHistoryStar(1, 1));
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(persistent, "record", "record.xml")));
    }

    [Fact]
    public void TimeUpWithoutAStarShowsTheFailPanel()
    {
        Guides(AllGuides);
        // With 3 and no scoring, time up after 3.5 s shows the fail panel with score 0, and no
        // star is saved.
        Player player = PlayLevel(1, DataFolder(("Chapter", Level(1, 1, 3))));
        player.Wait(3.5f);
        Assert.True(player.Find("ResultCanvas/FailPanel").activeSelf);
        Assert.False(player.Find("ResultCanvas/EndPanel").activeSelf);
        Assert.Equal("scoreNum0", SpriteOf(player, "ResultCanvas/FailPanel/imgSettlementScore/imgScore/imgScoreNums/score1"));
        Assert.Equal(0, RecordManager.Instance.GetHistoryStar(1, 1));
    }

    [Fact]
    public void NextRestartAndBackLeaveTheResultPanel()
    {
        Guides(AllGuides);
        // A threshold of 0 means a zero score earns a star, so every level ends on the success
        // panel.
        string data = DataFolder(("Chapter", string.Join("\n", Level(1, 1, 2, "0,50,90"), Level(1, 2, 2, "0,50,90"), Level(2, 1, 2, "0,50,90"))));
        Player player = PlayLevel(1, data);
        player.Wait(2.5f);
        // Next moves from 1-2 to chapter 2 section 1, because chapter 1 has no section 3.
        player.Click("ResultCanvas/EndPanel/btnNext");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal((1, 2), (Params.Instance.chapter, Params.Instance.section));
        player.Wait(5);
        player.Click("ResultCanvas/EndPanel/btnNext");
        Assert.Equal((2, 1), (Params.Instance.chapter, Params.Instance.section));
        player.Wait(5);
        // Restart keeps chapter 2 section 1 and plays it again.
        player.Click("ResultCanvas/EndPanel/btnRestart");
        Assert.Equal((2, 1), (Params.Instance.chapter, Params.Instance.section));
        player.Wait(2.1f);
        Assert.True(GameManager.Instance.boGaming);
        player.Wait(3);
        player.Click("ResultCanvas/EndPanel/btnBack");
        player.Wait(3);
        BackOnTheChooser(player);
    }

    [Fact]
    public void LosingFocusDropsCarriedAndDraggedFood()
    {
        Guides(AllGuides);
        Player player = PlayLevel();
        Place(player, 1, 1, 0, 0);
        player.Wait(3.5f);
        player.Down(Play + "food1(Clone)");
        player.Mouse(500, 500);
        // Losing focus drops the carried food back to cell (0, 0) and clears the pickup.
        player.Focus(false);
        Assert.False(RoleManager.Instance.IsFoodPickedUp());
        Assert.Equal(player.Find(CellAt(0, 0)).transform.localPosition, player.Find(Play + "food1(Clone)").transform.localPosition);

        player.Focus(true);
        // A food still being dragged from a button is removed on focus loss, leaving the map ready
        // to make a new temporary food.
        player.Down(Button(2, 2));
        player.Mouse(CellAt(3, 3));
        player.Focus(false);
        Assert.Throws<PlayerException>(() => player.Find(Play + "food2(Clone)"));
        Assert.True(GridManager.Instance.currentMap.CanGenerateTempFood());
    }

    [Fact]
    public void LosingFocusOverACustomerOrTheBinForgetsThem()
    {
        Guides(AllGuides);
        Player player = PlayLevel(1, DataFolder(OnlyFood1));
        Place(player, 1, 1, 0, 0);
        player.Wait(3.5f);
        foreach (string over in new[] { Seat(1), Play + "binRange" })
        {
            player.Down(Play + "food1(Clone)");
            // Focus is lost while hovering a customer, then the bin.
            player.Enter(over);
            player.Focus(false);
            player.Focus(true);
            // After focus returns, dropping at (300, 300) sends the food back to its cell with no
            // score, so the hovered customer or bin was forgotten.
            player.Down(Play + "food1(Clone)");
            player.Mouse(300, 300);
            player.Up();
            Assert.Equal(player.Find(CellAt(0, 0)).transform.localPosition, player.Find(Play + "food1(Clone)").transform.localPosition);
            Assert.Equal(0, GameManager.Instance.scoreController.score);
        }
    }
}
