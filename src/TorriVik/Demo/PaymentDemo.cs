/*
 * Opens a payment page in a web view when the button is pressed and shows the outcome in a text
 * field. On a reported success, a coroutine asks a status endpoint about the payment id and shows
 * the order id, payment id and amount from its JSON reply. On a reported failure, the failure
 * description is shown straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;

namespace TorriVik.Demo
{
    public class PaymentDemo : MonoBehaviour
    {
        private string url = "https://payments.example/razorpay/collect?amount=100&email=player@example.com&phone=0000000000&isGame=1&gameName=teenPatti&uniqueId=0000000000";
        public Text resultTxt;
        public Button paymentBtn;
        public PaymentUniWebView webViewManager;

        private void Start()
        {
            paymentBtn.onClick.AddListener(() =>
            {
                // The callback receives a success flag, an order id, a payment id and a
                // description. Only a success leads to the server-side status check.
                webViewManager.OpenPaymentGateWay(url, (isSuccess, orderId, payId, desc) =>
                {
                    if (isSuccess)
                    {
                        StartCoroutine(ValidatePaymentAmount("https://payments.example/razorpay/payStatus?pId=" + payId, orderId, payId));
                    }
                    else
                    {
                        resultTxt.text = "Payment failed";
                        resultTxt.text += "\n" + desc;
                    }
                }, "");
            });
        }

        /// <summary>
        /// The timeout is in seconds, so it defaults to 45 seconds.
        /// </summary>
        IEnumerator ValidatePaymentAmount(string url, string orderId, string payId, int timeout = 45)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                www.timeout = timeout;
                yield return www.SendWebRequest();

                // On a connection or protocol error, the error is only logged and resultTxt keeps
                // its earlier text.
                if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
                {
                    LoggerUtils.Log(www.error);
                }
                else
                {
                    LoggerUtils.Log(www.downloadHandler.text);

                    // Parsing Json
                    var data = JSONNode.Parse(www.downloadHandler.text);
                    // The amount is read from the "amount" key inside the reply's "success"
                    // object.
                    var amount = data["success"]["amount"];
                    resultTxt.text = "Payment Success";
                    resultTxt.text += "\norder id: " + orderId;
                    resultTxt.text += "\npayment id: " + payId;
                    resultTxt.text += "\namount: " + (string)amount;

                }
            }
        }
    }
}
