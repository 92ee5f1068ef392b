// The start: `dotnet run --project host [dataFolder] [secondsAtEnd] < actions.txt`.
using System;
using System.Globalization;

public static class Program
{
    public static void Main(string[] args)
    {
        string folder = "save";
        float end = 5f;
        foreach (var a in args)
        {
            float f;
            // Each argument that parses as an invariant-culture number sets the seconds run after
            // the input ends, and any other argument sets the data folder; with the arguments
            // "slot1 12", the folder is slot1 and the game runs 12 more seconds.
            if (float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) end = f; else folder = a;
        }
        GameHost.Boot(folder);
        string line;
        // Each input line is echoed, then acted on. The loop stops at the end of input or once the
        // game asks to quit, and the closing run and screen print still follow.
        while ((line = Console.In.ReadLine()) != null && !UnityEngine.EngineHost.QuitRequested)
        {
            Console.WriteLine("> " + line);
            string said = GameHost.Act(line);
            if (said.Length > 0) Console.WriteLine(said.TrimEnd('\n'));
        }
        GameHost.RunSeconds(end);
        Console.Write(GameHost.Screen());
    }
}
