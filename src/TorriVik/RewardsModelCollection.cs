/*
 * Serializable wrapper exposing rewards as one array field without an initial value.
 */
using System;
using UnityEngine;

namespace TorriVik
{
    [Serializable]
    public class RewardsModelCollection
    {
        public RewardsModel[] Data;
    }
}
