// Stand-in for the server host's shell (no shell here): the command is logged and answered with an empty result.
using System;
using System.Collections;
using UnityEngine;

namespace TorriVik
{
    /// <summary>
    /// Runs one server shell command (GameController.ExecuteProcessTerminal makes one runner per
    /// command) and hands its output to onComplete. On this host there is no shell to run it
    /// in, so the output is empty.
    /// </summary>
    public class DynamicECSRequest : MonoBehaviour
    {
        public IEnumerator ExecuteProcessTerminal(string argument, Action<string> onComplete)
        {
            LoggerUtils.Log("Server command: " + argument, LogLevel.Normal);
            yield return null;
            onComplete?.Invoke("");
            Destroy(gameObject);
        }
    }
}
