/*
 * Serializable holder for an array of GameModeModel entries under Data.
 */
using System;

namespace TorriVik.Rummy
{
    [Serializable]
    public class GameModelModelCollection
    {
        public GameModeModel[] Data;
    }
}
