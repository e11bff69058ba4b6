// Stand-in for the Unity player's start: one optional argument names the records folder
// (persistentDataPath); commands are read from standard input, one a line.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string persistent = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bbq-player");
        var player = new Player(persistent);
        string line;
        while (!player.Quit && (line = Console.ReadLine()) != null)
            player.Execute(line);
    }
}
