/*
 * Writes a message into the row's child TMP text and activates the row. The text component is
 * looked up on the first ShowText call and reused after that.
 */
using TMPro;
using UnityEngine;

public class ChatListItemRow : MonoBehaviour
{
    private TMP_Text text;
    private void Awake()
    {
    }

    public void ShowText(string message)
    {
        if (!text)
        {
            text = this.GetComponentInChildren<TMP_Text>();
        }
        text.text = message;
        this.gameObject.SetActive(true);
    }
}
