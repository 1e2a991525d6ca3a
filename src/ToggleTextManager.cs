/*
 * Colors a text by a boolean, OnColor for true and OffColor for false, e.g. from a toggle's
 * value-change event.
 */
using UnityEngine;


public class ToggleTextManager : MonoBehaviour
{
    public Color32 OnColor = new Color32(65, 65, 65, 255);
    public Color OffColor = Color.white;
    [Header("Rummy Blue Variables")]
    public TMPro.TMP_Text ToggleText;

    public void ToggleState(bool state)
    {
        ToggleText.color = state ? OnColor : OffColor;
    }
}
