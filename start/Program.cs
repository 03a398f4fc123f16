// The start: does the engine's part for the game's scripts. It registers the scenes (built in code),
// loads scene 0 as the phone would, then reads one command a line and runs frames only when told to.
using System;
using UnityEngine;

namespace GameStart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Commands.Begin(args.Length > 0 ? args[0] : "prefs.json");
            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
                Commands.Execute(line);
            return 0;
        }
    }
}
