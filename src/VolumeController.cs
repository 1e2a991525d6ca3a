/*
 * Shows a slider value as a row of segment images, each set to the filled or the empty sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeController : MonoBehaviour
{

    public Slider Volumeslider;
    public Sprite filledsprite;
    public Sprite Emptysprite;
    public Image[] Controls;

    public void Start()
    {
        // Starts as if the value were 1, which fills indices 0 through 8.
        Onvaluechange(1);
    }

    public void Onvaluechange(float value)
    {
        // Each segment covers 0.125 of the value. For example, 0.3 gives 2, so indices 0 to 2 are
        // filled; a value of 0 still fills index 0.
        int Controlsnum = (int)(value / 0.125f);
        for (int i = 0; i < Controls.Length; i++)
        {
            if (i <= Controlsnum)
            {
                Controls[i].sprite = filledsprite;
            }
            else
            {
                Controls[i].sprite = Emptysprite;
            }
        }
    }

}
