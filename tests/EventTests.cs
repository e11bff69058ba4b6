/*
 * Exercises the three level events (golden plates, cats and fires) and the guide steps that
 * introduce them. Each test builds level data from XML unit rows, starts a level through the
 * TestWorld helpers and drives a simulated player with waits, clicks and placements. Helpers at
 * the top build the event rows, find live scene components, and read the guide message and the
 * guide record file. Tests first hand Guides the guides they treat as already seen. Several then
 * start the same level again to check that a guide recorded as done stays hidden. The last test
 * checks the hole shapes and the cover mask without a running level.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests : TestWorld
{
    /// <summary>
    /// A guide step is judged to be showing when this cover object is active and TimeControl
    /// reports boPausing; tests assert both together.
    /// </summary>
    const string Cover = "GuideCanvas/cover";

    /// <summary>
    /// Event row 1 takes the mutex value as a parameter. Its goldenExtraScore of 20 is the bonus
    /// later seen as "+ 20" and as the last term of the score total.
    /// </summary>
    static string Golden(int mutex = 0) =>
        "<unit eventId=\"1\" eventType=\"1\" prop=\"1\" mutextype=\"" + mutex + "\" goldenExtraNum=\"1\" goldenExtraScore=\"20\" goldenAppearInterval=\"0\"/>";
    /// <summary>
    /// Event row 2 takes a cat limit. Even with a limit of 3, one test sees only two cats, one per
    /// side.
    /// </summary>
    static string Cat(int limit = 1) =>
        "<unit eventId=\"2\" eventType=\"2\" prop=\"1\" mutextype=\"0\" catNumLimit=\"" + limit + "\" catAppearInterval=\"0\"/>";
    /// <summary>
    /// Event row 3. Its two click counts, 3 and 2, add up to the five clicks the fire tests use to
    /// put a fire out. The interval and mutex values are parameters so the limits test can vary
    /// them.
    /// </summary>
    static string Fire(int max = 1, int interval = 0, int mutex = 0) =>
        "<unit eventId=\"3\" eventType=\"3\" prop=\"1\" mutextype=\"" + mutex + "\" fireMaxNum=\"" + max + "\" fireClickNum_p1=\"3\" fireClickNum_p2=\"2\" fireAppearInterval=\"" + interval + "\"/>";

    /// <summary>
    /// Builds level 1-1 with a comma-separated event id list, an event table from the given rows
    /// joined by newlines, and OnlyFood1.
    /// </summary>
    string Events(string events, params string[] rows) =>
        DataFolder(("Chapter", Level(1, 1, events: events)), ("event", string.Join("\n", rows)), OnlyFood1);

    /// <summary>
    /// FindObjectsOfTypeAll also returns objects that are not part of a loaded scene. Keeping only
    /// components whose scene path is non-null makes the counts reflect objects in play.
    /// </summary>
    static T[] Live<T>() where T : Component =>
        Resources.FindObjectsOfTypeAll<T>().Where(c => c.gameObject.scene.path != null).ToArray();

    /// <summary>
    /// Single throws unless exactly one fire is live. The cell index is mappos.x * 5 + mappos.y, so
    /// a fire on mappos (2, 3) gives "cell(Clone)[13]/fire(Clone)".
    /// </summary>
    static string FirePath(Player player)
    {
        Fire fire = Live<Fire>().Single();
        Transform cell = fire.transform.parent;
        // mappos is read as floats, so each coordinate is rounded before the index is formed.
        return Play + "cell(Clone)[" + (Mathf.RoundToInt(cell.GetComponent<Cell>().mappos.x) * 5 + Mathf.RoundToInt(cell.GetComponent<Cell>().mappos.y)) + "]/fire(Clone)";
    }

    /// <summary>
    /// Find throws PlayerException when no guide message is on screen, so calling this also asserts
    /// that one exists.
    /// </summary>
    static string Message(Player player) => player.Find("GuideCanvas/guideMessage(Clone)/Text").GetComponent<Text>().text;

    /// <summary>
    /// This is a plain text search of guide.xml. It only matches when guideId comes directly before
    /// done="1" in the written attribute order.
    /// </summary>
    bool GuideRecorded(GuideEnum guide) =>
        File.ReadAllText(Path.Combine(persistent, "record", "guide.xml")).Contains("guideId=\"" + (int)guide + "\" done=\"1\"");

    [Fact]
    public void AGoldenPlateCustomerPaysTheBonusWhenEveryOrderIsServed()
    {
        Guides(AllGuides);
        // Seat 1's customer gets the golden plate, whose mask child is active.
        Player player = PlayLevel(1, Events("1", Golden()));
        Assert.Equal("plate_golden", player.Find(Seat(1) + "/plate").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(player.Find(Seat(1) + "/plate/mask").activeSelf);
        // Three food1 are placed along row 0. The 3.1 s wait lets them cook, since food1 is done
        // after about 3 s.
        for (int i = 0; i < 3; i++)
            Place(player, 1, 1, i, 0);
        player.Wait(3.1f);
        for (int i = 0; i < 3; i++)
            Serve(player, Play + "food1(Clone)", 1);
        // This is the combo test's total (30 base, 5 and 10 combo, 2 carried) plus the golden
        // extra score of 20.
        Assert.Equal(30 + 5 + 10 + 2 + 20, GameManager.Instance.scoreController.score);
        // The third point popup on seat 1 carries the golden bonus.
        Assert.Equal("+ 20", player.Find(Seat(1) + "/PointArea(Clone)[2]/PointGold").GetComponent<Text>().text);
    }

    [Fact]
    public void APlainCustomerLeavingUnhappyKeepsTheGoldenPlateCount()
    {
        Guides(AllGuides);
        // The Role table makes both customer types want food 2, so every food1 served below is a
        // wrong dish.
        string data = DataFolder(("Chapter", Level(1, 1, events: "1")), ("event", Golden()),
            ("Role", "<unit ID=\"1\" food=\"2\" deductScore=\"5\"/><unit ID=\"2\" food=\"2\" deductScore=\"5\"/>"));
        Player player = PlayLevel(1, data);
        for (int i = 0; i < 3; i++)
            Place(player, 1, 1, i, 0);
        // Seat 2 stays empty for about the first five seconds of a level, so this wait covers both
        // its arrival and the cooking.
        player.Wait(5.1f);
        for (int i = 0; i < 3; i++)
            Serve(player, Play + "food1(Clone)", 2);
        // Three wrong dishes take all three hearts, and the customer leaves.
        Assert.False(player.Find(Seat(2)).GetComponent<Role>().hasRole);
        player.Wait(6);
        // Exactly one seated customer still has the golden plate, so the unhappy plain customer
        // did not use it up.
        Assert.Single(new[] { 1, 2, 3 }, seat => player.Find(Seat(seat)).GetComponent<Role>().hasRole
            && player.Find(Seat(seat) + "/plate").GetComponent<SpriteRenderer>().sprite.name == "plate_golden");
    }

    [Fact]
    public void ACatTakesAFoodUnlessItIsClicked()
    {
        Guides(AllGuides);
        Player player = PlayLevel(1, Events("2", Cat()));
        // One food1 is placed in column 0 of row 2.
        Place(player, 1, 1, 0, 2);
        player.Wait(1.6f);
        CatControl cat = Live<CatControl>().Single();
        // The cat enters from the left at x = -460 - 276 = -736.
        Assert.Equal(new Vector3(-460 - 276, -15, 0), cat.transform.localPosition);
        // Unclicked, the cat leaves within 2.5 s and takes the food with it.
        player.Wait(2.5f);
        Assert.Throws<PlayerException>(() => player.Find(Play + "food1(Clone)"));
        Assert.Empty(Live<CatControl>());

        Place(player, 2, 2, 1, 1);
        player.Wait(1.6f);
        // Clicking the cat clears the food's caught flag, and the food is still there after the
        // cat's time has passed.
        player.Click(Play + "cat(Clone)");
        Assert.False(player.Find(Play + "food2(Clone)").GetComponent<FoodHandler>().boCatCatch);
        player.Wait(2.5f);
        Assert.NotNull(player.Find(Play + "food2(Clone)"));
    }

    [Fact]
    public void CatsComeFromTheFoodsSideAndOneARowASide()
    {
        Guides(AllGuides);
        Player player = PlayLevel(1, Events("2", Cat(limit: 3)));
        // Two foods share row 2 on the left side but bring only one cat.
        Place(player, 1, 1, 0, 2);
        Place(player, 1, 1, 1, 2);
        player.Wait(1.2f);
        Assert.Single(Live<CatControl>());
        // A food in column 8 brings a second cat from the right, turned 180 degrees and ending at
        // x = 260 + 276 = 536.
        Place(player, 2, 2, 8, 2);
        player.Wait(1);
        CatControl right = Live<CatControl>().Single(c => c.food.foodKey == 2);
        Assert.Equal(180f, right.transform.localRotation.eulerAngles.z, 3);
        player.Wait(0.6f);
        Assert.Equal(new Vector3(260 + 276, -15, 0), right.transform.localPosition);
        // There are still two cats, below the limit of 3, so the one-per-row-per-side rule holds
        // them back.
        Assert.Equal(2, Live<CatControl>().Length);
    }

    [Fact]
    public void AFireOnAFreeCellGoesOutAfterEnoughClicksAtEachStage()
    {
        Guides(AllGuides);
        Player player = PlayLevel(1, Events("3", Fire()));
        // With interval 0 the fire appears within about 1.1 s on a free cell and marks that cell
        // as fired.
        player.Wait(1.1f);
        string fire = FirePath(player);
        Cell cell = player.Find(fire).transform.parent.GetComponent<Cell>();
        Assert.True(cell.boFired);
        Animator flame = player.Find(fire + "/fireAnim").GetComponent<Animator>();
        // After two clicks the flame reads firestate 2. The third click ends the first stage of 3
        // clicks and sets firestate 1.
        player.Click(fire);
        player.Click(fire);
        Assert.Equal(2, flame.GetInteger("firestate"));
        player.Click(fire);
        Assert.Equal(1, flame.GetInteger("firestate"));
        // The last two clicks finish the second stage. The fire is destroyed and the cell is no
        // longer fired.
        player.Click(fire);
        player.Click(fire);
        Assert.Empty(Live<Fire>());
        Assert.False(cell.boFired);
    }

    [Fact]
    public void EventsKeepTheirLimitsIntervalsAndMutexTypes()
    {
        Guides(AllGuides);
        // Timeline with max 2 and interval 3: one fire at 1.1 s, still one at 3.1 s, two at 4.1 s,
        // and still two at 8.1 s because of the maximum.
        Player player = PlayLevel(1, Events("3", Fire(max: 2, interval: 3)));
        player.Wait(1.1f);
        Assert.Single(Live<Fire>());
        player.Wait(2);
        Assert.Single(Live<Fire>());
        player.Wait(1);
        Assert.Equal(2, Live<Fire>().Length);
        player.Wait(4);
        Assert.Equal(2, Live<Fire>().Length);

        // The fire row carries mutextype 2 and the cat row is event 2. While the cat is live (it
        // appears about 1.6 s after placement) no fire comes, although a fire alone would appear
        // by 1.1 s.
        player = PlayLevel(1, Events("2,3", Cat(), Fire(mutex: 2)));
        Place(player, 1, 1, 0, 0);
        player.Wait(2.1f);
        Assert.Single(Live<CatControl>());
        Assert.Empty(Live<Fire>());
        // About 2 s later the cat has gone and the fire appears.
        player.Wait(2);
        Assert.Single(Live<Fire>());
    }

    [Fact]
    public void TheFirstLevelsGuideRunsFromItsFirstMessageToItsLast()
    {
        // No Guides call is made here, and the guide starts paused behind the cover.
        Player player = PlayLevel();
        player.Wait(0.1f);
        Assert.True(player.Find(Cover).activeSelf);
        Assert.True(TimeControl.Instance.boPausing);
        Assert.Equal("疫情趋于缓和，\n烧烤店终于能重新开张了！", Message(player));
        // Three clicks step past the opening messages to the order hint.
        player.Click();
        player.Click();
        player.Click();
        Assert.Equal("客人点的订单会显示在这里", Message(player));
        player.Click();
        Assert.Equal("将订单所需食材拖至烤盘", Message(player));
        // During this guide step other buttons are blocked, and a placement at column 1 is
        // rejected. Only the cell at (0, 0) is accepted.
        Assert.Throws<PlayerException>(() => player.Down(Button(2, 2)));
        Place(player, 1, 1, 1, 0);
        Assert.Throws<PlayerException>(() => player.Find(Play + "food1(Clone)"));
        Place(player, 1, 1, 0, 0);
        // Once the food is placed the guide waits unpaused and without the cover while the food
        // cooks.
        Assert.Equal("耐心等待食物烤熟", Message(player));
        Assert.False(player.Find(Cover).activeSelf);
        Assert.False(TimeControl.Instance.boPausing);

        // When the food is cooked the guide pauses again and asks for it to be served.
        player.Wait(3.1f);
        Assert.Equal("将烤熟的食物传递给顾客", Message(player));
        Assert.True(TimeControl.Instance.boPausing);
        Serve(player, Play + "food1(Clone)", 1);
        Assert.Equal("至少完成一颗星才能开启下一关", Message(player));
        // The last click ends the guide, unpauses and writes the rookie guide as done.
        player.Click();
        Assert.False(player.Find(Cover).activeSelf);
        Assert.False(TimeControl.Instance.boPausing);
        Assert.True(GuideRecorded(GuideEnum.GUIDE_ROOKIE));

        // A second level start finds the guide recorded and shows no cover.
        player = PlayLevel();
        Assert.False(player.Find(Cover).activeSelf);
        Assert.False(TimeControl.Instance.boPausing);
    }

    [Fact]
    public void AFirePutOutWhileTheGuideWaitsForCookingKeepsTheGuidesStep()
    {
        // Only the fire guide is marked seen, so the rookie guide runs; four clicks reach its
        // placement step.
        Guides(GuideEnum.GUIDE_FIRE);
        Player player = PlayLevel(1, Events("3", Fire()));
        player.Wait(0.1f);
        for (int i = 0; i < 4; i++)
            player.Click();
        Place(player, 1, 1, 0, 0);
        player.Wait(1.1f);
        string fire = FirePath(player);
        // Putting the fire out must not move the guide past its cooking step or pause the game.
        for (int i = 0; i < 5; i++)
            player.Click(fire);
        Assert.Empty(Live<Fire>());
        Assert.Equal("耐心等待食物烤熟", Message(player));
        Assert.False(TimeControl.Instance.boPausing);
        // At about 3.2 s after placement the food is cooked and the guide moves to the serving
        // step.
        player.Wait(2.1f);
        Assert.Equal("将烤熟的食物传递给顾客", Message(player));
    }

    [Fact]
    public void TheGoldenPlateGuideShowsOnceAndIsRecorded()
    {
        Guides(GuideEnum.GUIDE_ROOKIE);
        string data = Events("1", Golden());
        Player player = PlayLevel(1, data);
        // The golden guide shows almost at once and pauses the level.
        player.Wait(0.2f);
        Assert.True(player.Find(Cover).activeSelf);
        Assert.True(TimeControl.Instance.boPausing);
        Assert.StartsWith("黄金订单出现了", Message(player));
        // A single click dismisses it and records it as done.
        player.Click();
        Assert.False(player.Find(Cover).activeSelf);
        Assert.False(TimeControl.Instance.boPausing);
        Assert.True(GuideRecorded(GuideEnum.GUIDE_GOLDEN));

        player = PlayLevel(1, data);
        player.Wait(0.2f);
        Assert.False(player.Find(Cover).activeSelf);
    }

    [Fact]
    public void TheCatGuideShowsOnceAndIsRecorded()
    {
        Guides(GuideEnum.GUIDE_ROOKIE);
        string data = Events("2", Cat());
        Player player = PlayLevel(1, data);
        Place(player, 1, 1, 0, 2);
        player.Wait(1.6f);
        Assert.True(player.Find(Cover).activeSelf);
        Assert.True(TimeControl.Instance.boPausing);
        // While the cat guide is up the pause button can't be clicked; only the cat itself is
        // clickable.
        Assert.Throws<PlayerException>(() => player.Click(Play + "btnPause"));
        player.Click(Play + "cat(Clone)");
        Assert.False(player.Find(Cover).activeSelf);
        Assert.False(TimeControl.Instance.boPausing);
        Assert.True(GuideRecorded(GuideEnum.GUIDE_CAT));
        // The cat clicked during the guide does not take the food.
        player.Wait(1);
        Assert.NotNull(player.Find(Play + "food1(Clone)"));

        player = PlayLevel(1, data);
        Place(player, 1, 1, 0, 2);
        player.Wait(1.6f);
        // On the second run the cat still comes, but the guide does not.
        Assert.Single(Live<CatControl>());
        Assert.False(player.Find(Cover).activeSelf);
    }

    [Fact]
    public void TheFireGuideShowsOnceAndIsRecorded()
    {
        Guides(GuideEnum.GUIDE_ROOKIE);
        string data = Events("3", Fire());
        Player player = PlayLevel(1, data);
        player.Wait(1.1f);
        Assert.True(player.Find(Cover).activeSelf);
        Assert.True(TimeControl.Instance.boPausing);
        string fire = FirePath(player);
        // The fire guide stays up until the fire is fully put out with all five clicks.
        for (int i = 0; i < 5; i++)
            player.Click(fire);
        Assert.False(player.Find(Cover).activeSelf);
        Assert.False(TimeControl.Instance.boPausing);
        Assert.True(GuideRecorded(GuideEnum.GUIDE_FIRE));

        player = PlayLevel(1, data);
        player.Wait(1.1f);
        // On the second run the fire still comes, but the guide does not.
        Assert.Single(Live<Fire>());
        Assert.False(player.Find(Cover).activeSelf);
    }

    [Fact]
    public void GuideHolesLetThePointerThroughInsideOnly()
    {
        // The rectangle spans x -40..60 and y 0..40. (59, 39) is inside and returns false, so the
        // pointer passes through. (60, 20) on the edge and (10, 41) outside return true. Edge
        // points therefore count as outside the hole.
        var rect = new RectHole { centerPos = new Vector2(10, 20), width = 100, height = 40 };
        Assert.False(rect.IsRaycastLocationValid(new Vector3(59, 39, 0)));
        Assert.True(rect.IsRaycastLocationValid(new Vector3(60, 20, 0)));
        Assert.True(rect.IsRaycastLocationValid(new Vector3(10, 41, 0)));
        // For (-130, 39): dx is 30 and dy is 39, giving 900 + 1521 = 2421, which is below 50² =
        // 2500. That point is inside and returns false. (-100, 50) lies exactly on the radius and
        // returns true.
        var circle = new CircleHole { centerPos = new Vector2(-100, 0), radius = 50 };
        Assert.False(circle.IsRaycastLocationValid(new Vector3(-130, 39, 0)));
        Assert.True(circle.IsRaycastLocationValid(new Vector3(-100, 50, 0)));

        var canvas = new GameObject("GuideCanvas", typeof(RectTransform));
        var cover = new GameObject("cover", typeof(RectTransform));
        cover.transform.SetParent(canvas.transform, false);
        // The mask writes hole data into this Image material, read back below as _Hole1.
        cover.AddComponent<Image>().material = new Material("mask");
        GuideCoverMask mask = cover.AddComponent<GuideCoverMask>();
        // Mask positions are offsets from the screen centre: screenCentre + (10, 20) is the
        // rectangle hole's centre.
        Vector2 screenCentre = new Vector2(960, 540);
        Assert.True(mask.IsRaycastLocationValid(screenCentre, null));
        mask.AddHole(rect);
        mask.AddHole(circle);
        // The first hole is stored as (x, y, width, height).
        Assert.Equal(new Vector4(10, 20, 100, 40), cover.GetComponent<Image>().material.GetVector("_Hole1"));
        Assert.False(mask.IsRaycastLocationValid(screenCentre + new Vector2(10, 20), null));
        Assert.False(mask.IsRaycastLocationValid(screenCentre + new Vector2(-100, 0), null));
        // A point in neither hole is still blocked by the cover.
        Assert.True(mask.IsRaycastLocationValid(screenCentre + new Vector2(300, 0), null));
        // After ClearHoles the whole cover blocks again.
        mask.ClearHoles();
        Assert.True(mask.IsRaycastLocationValid(screenCentre + new Vector2(10, 20), null));
    }
}
