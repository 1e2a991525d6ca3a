/*
 * Fills a transaction history row by copying amount, type, date, id, status and serial strings
 * into their labels.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class TransactionRowItemRG : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI amountTxt;
    [SerializeField] TextMeshProUGUI dateTxt;
    [SerializeField] TextMeshProUGUI idTxt;
    [SerializeField] TextMeshProUGUI statusTxt; //Status Text

    [SerializeField] TextMeshProUGUI serialtext;
    [SerializeField] Image statusIcon;
    [SerializeField] TextMeshProUGUI typeTxt;
    string StatusvalOTC = null;

    [Header("Rummy Blue Variables")]
    public Image TypeBG;
    public Image TypeImage;
    public Sprite DepositeBGSprite;
    public Sprite WithdrawBGSprite;
    public Sprite DepositSprite;
    public Sprite WithdrawSprite;
    public TMP_Text AddSubTxt;

    [Header("Rummy color")]
    [Space]
    [SerializeField] Sprite[] statusIconList;

public void Init(string amountVal, string typeVal, string dateVal, string idVal, string statusVal,string serialVal)
{

    // IsNullOrWhiteSpace also treats blank text such as " " as missing and shows "Deposit" for it,
    // unlike TransactionRowItem, which checks only null or empty.
    if (string.IsNullOrWhiteSpace(typeVal))
    {
        typeTxt.text = "Deposit";

    }
    else
    {
        typeTxt.text = typeVal;

    }
    // These values are assigned unchanged, so any date or amount formatting must happen before
    // Init is called.
    dateTxt.text = dateVal;
    idTxt.text = idVal;
    statusTxt.text = statusVal;
    serialtext.text = serialVal;
    amountTxt.text = amountVal;
}
}
