/*
 * Fills one transaction row with an amount text, a type label and the action to run when the row's
 * button is clicked.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.PlayerLoop;
using UnityEngine.Events;

public class TransactionRowItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI amountTxt;
    [SerializeField] private TextMeshProUGUI typeTxt;

    [SerializeField] private Button clickBtn;
    public void Init(string amountVal, string typeVal, UnityAction OnClick)
    {
        amountTxt.text = amountVal;
        // A null or empty type shows "Deposit"; whitespace-only text is shown as given.
        if (string.IsNullOrEmpty(typeVal))
        {
            typeTxt.text = "Deposit";
        }
        else
        {
            typeTxt.text = typeVal;
        }
        // Clearing first means a reused row fires only the latest callback, not every callback
        // added in earlier calls.
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(OnClick);
    }
}
