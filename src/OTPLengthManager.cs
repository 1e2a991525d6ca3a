/*
 * Mirrors the OTP input into a display text inside a TextMeshPro mspace tag, so each character
 * advances by CharacterSpace.
 */
using UnityEngine;

public class OTPLengthManager : MonoBehaviour
{
    public float CharacterSpace = 235f;
    public TMPro.TMP_Text text;

    public void OnOTPValueChange(TMPro.TMP_InputField otpField)
    {
        text.text = string.Format("<mspace={0}>{1}</mspace>", CharacterSpace, otpField.text);
    }
}
