// The program's start: what the Unity player did. Builds the scene, starts the server half in process (host mode),
// runs the frame loop, and takes the user's actions from standard input, one a line (see Commands).
using System;
using UnityEngine;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            Scene.Build();
            for (string line; !Engine.QuitRequested && (line = Console.ReadLine()) != null;)
                if (!Commands.Execute(line)) break;
            return 0;
        }
    }
}
