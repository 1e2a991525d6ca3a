/*
 * Swaps an input field's background sprite by validation state: normal when blank, green when
 * valid and the error sprite otherwise. Each check method takes the field's text and applies its
 * own rule, while EndEditCheck only tests for blank text.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldSpriteManager : MonoBehaviour
{
    public Image InputFieldImage;
    public TMPro.TMP_InputField MyInputField;

    public Sprite NormalSprite;
    public Sprite SelectedSprite;
    public Sprite ErrorSprite;

    public Sprite GreenSprite;

    public void EndEditCheck()
    {
        if (string.IsNullOrWhiteSpace(MyInputField.text))
        {
            InputFieldImage.sprite = NormalSprite;
        }
        else
        {
            InputFieldImage.sprite = GreenSprite;
        }
    }

    /// <summary>
    /// Uses the same address pattern as the error-mark check, so the sprite and the mark agree on
    /// which addresses pass.
    /// </summary>
    public void ShowErrorSprite(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            InputFieldImage.sprite = NormalSprite;
        }
        else if (Regex.IsMatch(value, @"^[\w.+\-]+@gmail\.com$"))
        {
            InputFieldImage.sprite = GreenSprite;
        }
        else
        {
            InputFieldImage.sprite = ErrorSprite;
        }
    }

    /// <summary>
    /// Length counts every character, so "12345 6789", which contains a space, reaches 10 and turns
    /// green; no digit check is made.
    /// </summary>
    public void CheckMobileNo(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            InputFieldImage.sprite = NormalSprite;
        }
        else if (value.Length >= 10)
        {
            InputFieldImage.sprite = GreenSprite;
        }
        else
        {
            InputFieldImage.sprite = ErrorSprite;
        }
    }

    public void UsernameAndPasswordLengthCheck(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            InputFieldImage.sprite = NormalSprite;
        }
        else if (value.Length >= 6)
        {
            InputFieldImage.sprite = GreenSprite;
        }
        else
        {
            InputFieldImage.sprite = ErrorSprite;
        }
    }
}
