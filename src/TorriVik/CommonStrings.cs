using System;

namespace TorriVik
{
    /// <summary>
    /// The variant's shared texts, held by ScriptableClass.commonString.
    /// </summary>
    [Serializable]
    public class CommonStrings
    {
    }

    public static class StaticStrings
    {
        /// <summary>
        /// The first step of every server script command in ScriptableClass: change into the
        /// directory the scripts run from. Relative, so the commands run where the server starts.
        /// </summary>
        public const string Path = "cd .";
    }
}
