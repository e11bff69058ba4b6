using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with its own records folder.</summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string persistent = Path.Combine(Path.GetTempPath(), "bbq-tests", Guid.NewGuid().ToString("N"));

    /// <summary>What the audio sources played, one "play NAME" a line.</summary>
    protected readonly StringWriter speakers = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected TestWorld()
    {
        Console.SetOut(speakers);
        Engine.Reset();
        Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
        Application.persistentDataPath = persistent;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        if (Directory.Exists(persistent))
            Directory.Delete(persistent, true);
    }

    protected const string Chooser = "ChooseCanvas/smallGameLevelUI/";
    protected const string Panel = Chooser + "imgGameLevelbg0/";
    protected const string Grid = Panel + "Levels/Viewport/Content";

    /// <summary>A player past the opening, on the home screen.</summary>
    protected Player StartPlayer(string dataPath = null)
    {
        var player = new Player(persistent, new StringWriter(), dataPath);
        player.Wait(2.2f);
        return player;
    }

    protected static string Tile(int section) => Grid + "/sectionButton(Clone)[" + (section - 1) + "]";

    protected static string SpriteOf(Player player, string path) =>
        player.Find(path).GetComponent<UnityEngine.UI.Image>().sprite?.name;

    /// <summary>Writes records as RecordManager does, before the game starts.</summary>
    protected void Records(params (int chapter, int section, int star)[] records)
    {
        string dir = Path.Combine(persistent, "record");
        Directory.CreateDirectory(dir);
        var rows = new System.Text.StringBuilder("<def>");
        foreach (var r in records)
            rows.Append("<unit chapter=\"" + r.chapter + "\" section=\"" + r.section + "\" star=\"" + r.star + "\"/>");
        File.WriteAllText(Path.Combine(dir, "record.xml"), rows.Append("</def>").ToString());
    }

    /// <summary>Writes one table under a data folder of the test's own.</summary>
    protected string DataFolder(string table, string rows)
    {
        string data = Path.Combine(persistent, "data");
        Directory.CreateDirectory(Path.Combine(data, "StreamingAssets", "xml"));
        File.WriteAllText(Path.Combine(data, "StreamingAssets", "xml", table + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<def>\n" + rows + "\n</def>\n");
        return data;
    }
}
