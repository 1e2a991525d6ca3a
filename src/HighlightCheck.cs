/*
 * Switches an input field's decoration between an active look and an inactive look, based on
 * whether the field holds visible text. Each image reference is optional and is skipped when
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HighlightCheck : MonoBehaviour
{
    public TMP_InputField TextInput;

    public Image InputFieldImage;
    public Image LeftSideImage;
    public Image RightSideImage;

    public Sprite ActiveSprite, InactiveSprite;

    public Material FullMaterial;
    public Material FadeMaterial;
    public Image secondImg;

    public void CheckHighlightsStatus()
    {
        Debug.Log(TextInput.text);
        // Empty, null or whitespace-only text all count as blank. For example, "   " gets the
        // inactive sprite and the fade material.
        if (string.IsNullOrWhiteSpace(TextInput.text))
        {
            if (InputFieldImage != null)
                InputFieldImage.sprite = InactiveSprite;
            if (secondImg != null)
                secondImg.sprite = InactiveSprite;
            if (LeftSideImage != null)
                LeftSideImage.material = FadeMaterial;
            if (RightSideImage != null)
                RightSideImage.material = FadeMaterial;
        }
        else
        {
            if (InputFieldImage != null)
                InputFieldImage.sprite = ActiveSprite;
            if (secondImg != null)
                secondImg.sprite = ActiveSprite;
            if (LeftSideImage != null)
                LeftSideImage.material = FullMaterial;
            if (RightSideImage != null)
                RightSideImage.material = FullMaterial;
        }
    }
}
