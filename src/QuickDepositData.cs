/*
 * Pairs a Toggle with an integer value, serializable so both can be set in the Inspector.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class QuickDepositData
{
    public Toggle QuickToggle;
    public int ToggleValue;
}
