/*
 * Hides the background image while the toggle state is true and shows it while false, changing
 * only the alpha channel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBGManager : MonoBehaviour
{
    public Image ToggleBG;
    public void ToggleState(bool state)
    {
        Color color = ToggleBG.color;
        color.a = state ? 0 : 1;
        ToggleBG.color = color;
    }
}
