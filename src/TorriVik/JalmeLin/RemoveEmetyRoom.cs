/*
 * Pairs a match identifier with a running Unity coroutine handle.
 */
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class RemoveEmetyRoom
    {
        public Coroutine coroutine;
        public string matchId;
    }
}
