using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with its own records folder.</summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string persistent = Path.Combine(Path.GetTempPath(), "bbq-tests", Guid.NewGuid().ToString("N"));

    protected TestWorld()
    {
        Engine.Reset();
        Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
        Application.persistentDataPath = persistent;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(persistent))
            Directory.Delete(persistent, true);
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
