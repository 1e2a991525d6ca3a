/*
 * Fills one transaction row's four text fields from strings, showing "Deposit" as the type when
 * the given type is null, empty or whitespace.
 */
using TMPro;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class TransacRowItemRMP2 : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI amountTxt, dateTxt, idTxt, typeTxt;
        private string StatusvalOTC;
        public void Init(string  amountVal,string typeVal, string dateVal, string idVal)
        {
            if (string.IsNullOrWhiteSpace(typeVal))
            {
                typeTxt.text = "Deposit";
            }
            else
            {
                typeTxt.text = typeVal;
            }       

            dateTxt.text = dateVal;
            idTxt.text = idVal;

          
            amountTxt.text = amountVal;
        }
    }
}
