// The program's start: what the Unity player did. Builds the scene, starts the server half in process (host mode),
// runs the frame loop, and takes the user's actions from standard input, one a line (see Commands).
using System;
using System.Globalization;
using UnityEngine;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            // GAME_SETTLE_SECONDS: the game time each click, type and call runs (1 by default); with less, a message the game shows
            // for a second (e.g. the withdraw panel's "Low balance") is still up at the next `show`.
            if (float.TryParse(Environment.GetEnvironmentVariable("GAME_SETTLE_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out float settle))
                Commands.SettleSeconds = settle;
            Scene.Build();
            for (string line; !Engine.QuitRequested && (line = Console.ReadLine()) != null;)
                if (!Commands.Execute(line)) break;
            return 0;
        }
    }
}
