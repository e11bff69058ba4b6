/*
 * Gives each test a fresh engine, its own temporary persistent folder, and a log of played audio,
 * then undoes all three on `Dispose`. The console and `Engine` are process-wide, so the assembly
 * attribute makes tests run one at a time. Helpers build the UI paths tests address and write
 * record, guide and data-table files in the formats the game reads. They also drive a player from
 * the home screen into a running level and through dragging food onto cells and customers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with its own records folder.</summary>
public abstract class TestWorld : IDisposable
{
    /// <summary>
    /// A new GUID per test instance keeps each test's records apart. The "N" format gives 32 hex
    /// digits with no dashes.
    /// </summary>
    protected readonly string persistent = Path.Combine(Path.GetTempPath(), "bbq-tests", Guid.NewGuid().ToString("N"));

    /// <summary>What the audio sources played, one "play NAME" a line.</summary>
    protected readonly StringWriter speakers = new StringWriter();
    /// <summary>
    /// Kept so `Dispose` can put the real console back.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected TestWorld()
    {
        // Audio play lines go through `Console.Out`, so redirecting it turns `speakers` into the
        // log that tests read.
        Console.SetOut(speakers);
        Engine.Reset();
        // The test binaries' folder acts as the game's data folder. `DataFolder` copies its
        // `StreamingAssets` and `Resources` from the same place.
        Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
        Application.persistentDataPath = persistent;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // Reset on the way out as well, so the next test's constructor never meets this test's
        // scenes or singletons.
        Engine.Reset();
        // The folder exists only if something wrote records or data, hence the check. The delete
        // is recursive so `record` and `data` subfolders go too.
        if (Directory.Exists(persistent))
            Directory.Delete(persistent, true);
    }

    /// <summary>
    /// `Chooser` and `Panel` end in a slash so child names can be appended. `Grid` does not, so
    /// `Tile` adds the slash itself.
    /// </summary>
    protected const string Chooser = "ChooseCanvas/smallGameLevelUI/";
    protected const string Panel = Chooser + "imgGameLevelbg0/";
    protected const string Grid = Panel + "Levels/Viewport/Content";

    /// <summary>A player past the opening, on the home screen.</summary>
    protected Player StartPlayer(string dataPath = null)
    {
        var player = new Player(persistent, new StringWriter(), dataPath);
        // 2.2 s is past the end of the opening, so the returned player is on the home screen.
        player.Wait(2.2f);
        return player;
    }

    /// <summary>
    /// Tiles are clones indexed from zero, so section 1 is `[0]` and section 12 is `[11]`.
    /// </summary>
    protected static string Tile(int section) => Grid + "/sectionButton(Clone)[" + (section - 1) + "]";

    /// <summary>
    /// Gives null when the image has no sprite, as with unused score digits.
    /// </summary>
    protected static string SpriteOf(Player player, string path) =>
        player.Find(path).GetComponent<UnityEngine.UI.Image>().sprite?.name;

    /// <summary>Writes records as RecordManager does, before the game starts.</summary>
    protected void Records(params (int chapter, int section, int star)[] records)
    {
        string dir = Path.Combine(persistent, "record");
        Directory.CreateDirectory(dir);
        // Rows go under a `def` root as `unit` elements with chapter, section and star attributes,
        // with no XML declaration.
        var rows = new System.Text.StringBuilder("<def>");
        foreach (var r in records)
            rows.Append("<unit chapter=\"" + r.chapter + "\" section=\"" + r.section + "\" star=\"" + r.star + "\"/>");
        File.WriteAllText(Path.Combine(dir, "record.xml"), rows.Append("</def>").ToString());
    }

    /// <summary>A data folder of the test's own: the shipped one with some tables written anew.</summary>
    protected string DataFolder(params (string table, string rows)[] tables)
    {
        // A new folder under the persistent path, so `Dispose` removes it with everything else.
        string data = Path.Combine(persistent, "data", Guid.NewGuid().ToString("N"));
        foreach (string dir in new[] { "StreamingAssets", "Resources" })
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, dir), "*", SearchOption.AllDirectories))
            {
                // Keeping the path relative to the binaries preserves the `StreamingAssets` and
                // `Resources` layout inside the copy.
                string to = Path.Combine(data, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
        // Each given table overwrites its copied `StreamingAssets/xml/TABLE.xml`. Tables not named
        // keep the shipped rows.
        foreach (var (table, rows) in tables)
            File.WriteAllText(Path.Combine(data, "StreamingAssets", "xml", table + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<def>\n" + rows + "\n</def>\n");
        return data;
    }

    /// <summary>
    /// One level row. For example, `Level(1, 2)` gives chapter 1, section 2, 60 s, scores 30,60,90,
    /// foods 1,2,3 and no events.
    /// </summary>
    protected static string Level(int chapter, int section, int time = 60, string score = "30,60,90", string foods = "1,2,3", string events = "") =>
        "<unit chapter=\"" + chapter + "\" section=\"" + section + "\" role=\"1,2\" time=\"" + time + "\" disappear=\"10\" refreshTime=\"3\" score=\"" + score
        + "\" provideFood=\"" + foods + "\" eventId=\"" + events + "\"/>";

    /// <summary>Marks guides as finished, as RecordManager writes them.</summary>
    protected void Guides(params GuideEnum[] guides)
    {
        Directory.CreateDirectory(Path.Combine(persistent, "record"));
        // Each guide is stored by its enum's integer value with done set to 1.
        File.WriteAllText(Path.Combine(persistent, "record", "guide.xml"),
            "<def>" + string.Concat(guides.Select(g => "<unit guideId=\"" + (int)g + "\" done=\"1\"/>")) + "</def>");
    }

    /// <summary>Every customer orders food 1 only.</summary>
    protected static readonly (string, string) OnlyFood1 = ("Role", "<unit ID=\"1\" food=\"1\" deductScore=\"5\"/><unit ID=\"2\" food=\"1\" deductScore=\"5\"/>");

    protected static readonly GuideEnum[] AllGuides = { GuideEnum.GUIDE_ROOKIE, GuideEnum.GUIDE_GOLDEN, GuideEnum.GUIDE_CAT, GuideEnum.GUIDE_FIRE };

    protected const string Play = "PlayCanvas/";
    /// <summary>
    /// Cells are numbered five to a column, so column 1, row 2 is `cell(Clone)[7]`.
    /// </summary>
    protected static string CellAt(int col, int row) => Play + "cell(Clone)[" + (col * 5 + row) + "]";
    protected static string Seat(int seat) => "UnderCanvas/smallGameFightUI/imgRoles/imgRole" + seat;
    protected static string Button(int slot, int food) => Play + "FoodButtons/slot" + slot + "/FoodButton" + food + "(Clone)";

    /// <summary>Chooses a level of chapter 1 from the chooser and waits for the ready-go to end.</summary>
    protected Player PlayLevel(int section = 1, string dataPath = null)
    {
        Player player = StartPlayer(dataPath);
        player.Click("HomeCanvas/btnStart");
        player.Click(Tile(section));
        player.Click("GoCanvas/smallGameStartBg/btnGo");
        // Polls up to 100 times at 0.1 s, about 10 s of simulated time, until a game manager
        // exists and reports that play has begun. The assert below fails the test if that never
        // happens.
        for (int i = 0; i < 100 && !(GameManager.Instance && GameManager.Instance.boGaming); i++)
            player.Wait(0.1f);
        Assert.True(GameManager.Instance.boGaming);
        return player;
    }

    /// <summary>Drags a food from its button onto a cell and lets go.</summary>
    protected static void Place(Player player, int slot, int food, int col, int row)
    {
        // Press on the food button, move over the cell, then release. The drop lands on whatever
        // the pointer is over at release.
        player.Down(Button(slot, food));
        player.Mouse(CellAt(col, row));
        player.Up();
    }

    /// <summary>The foods a seat's customer still wants, read off its dialog.</summary>
    protected static int[] Wanted(Player player, int seat) =>
        Enumerable.Range(1, 3).Select(i => SpriteOf(player, Seat(seat) + "/imgDialogPlate/imgNeedItem" + i))
            .Where(n => n != null).Select(n => int.Parse(n.Substring("small_food".Length))).ToArray();

    /// <summary>
    /// `food` is a full path to the object to pick up. It is released after the pointer enters the
    /// seat, so the drop lands on that customer.
    /// </summary>
    protected static void Serve(Player player, string food, int seat)
    {
        player.Down(food);
        player.Enter(Seat(seat));
        player.Up();
    }
}
