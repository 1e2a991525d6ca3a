/*
 * Shows or hides one field's error mark based on its value; blank or whitespace input never shows
 * the mark.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class InputFieldHandler : MonoBehaviour
{
    public GameObject ErrorMark;
    private void Start()
    {
        ErrorMark.SetActive(false);
    }

    public void MailIDErrorCheck(string value)
    {
        ErrorMark.SetActive(!string.IsNullOrWhiteSpace(value) && !Regex.IsMatch(value, @"^[\w.+\-]+@gmail\.com$"));
    }

    public void PasswordAndNameErrorCheck(string value)
    {        
        ErrorMark.SetActive(!string.IsNullOrWhiteSpace(value) && value.Length < 6);
    }

    public void MobileNoErrorCheck(string value)
    {        
        ErrorMark.SetActive(!string.IsNullOrWhiteSpace(value) && value.Length < 10);
    }
}
