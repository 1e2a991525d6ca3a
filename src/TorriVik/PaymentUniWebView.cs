using System;
using UnityEngine;

namespace TorriVik
{
    public class PaymentUniWebView : MonoBehaviour
    {
        Action<bool, string, string, string> OnComplete;
        
        UniWebView uniWebView;
        
        /// <summary>
        /// customErrorOnClose - > PG Transaction has been aborted. PG is failed.
        /// </summary>
        public void OpenPaymentGateWay(string url, Action<bool, string, string, string> OnComplete, string customErrorOnClose = "")
        {
            // The field must be set before the page loads, because the message handler in Init
            // reads it when the result arrives.
            this.OnComplete = OnComplete;
            
            // Init only adds a component when none exists; each close or result destroys it, so
            // the next call builds a fresh view.
            Init();

            uniWebView.SetShowSpinnerWhileLoading(true);
            uniWebView.Frame = new Rect(0, 0, Screen.width, Screen.height);
            uniWebView.Load(url);            
            uniWebView.Show();
            
            // Returning true lets the view close. An empty customErrorOnClose falls back to the
            // default cancel text.
            uniWebView.OnShouldClose += (view) => { 
                
                //returning false if you want SDK to ignore this close event
                //User pressed Android back button and chose to leave WebView
                OnComplete.Invoke(false, "", "", (string.IsNullOrEmpty(customErrorOnClose)) ? "User cancelled payment" : customErrorOnClose);
                Destroy(uniWebView);
                uniWebView = null;
                
                return true; 
            };
        }

        void Init()
        {
            if (uniWebView == null)
            {
                LoggerUtils.Log("Payment: Adding uniwebview Component", LogLevel.Verbose);
                
                GameObject gameObject = new GameObject();
                gameObject.transform.SetParent(transform);
                
                uniWebView = gameObject.AddComponent<UniWebView>();
            }

            uniWebView.OnPageStarted += (view, url) => {
                LoggerUtils.Log("Payment: OnPageStarted with url: " + url, LogLevel.Verbose);

            };

            // This delegate will be invoked after a page load is finished.
            uniWebView.OnPageFinished += (view, statusCode, url) => {
            LoggerUtils.Log("Payment: OnPageFinished with status code: " + statusCode, LogLevel.Verbose);

            };

            // This delegate will be invoked if there is an error during the page load. For example, the requested domain is
            // incorrect and the server cannot be pinged. You may want to show some hint texts or simply a message to let
            // user know something happens.
            uniWebView.OnPageErrorReceived += (webView, errorCode, errorMessage) =>
            {
                LoggerUtils.Log("Payment: OnPageErrorReceived errCode: " + errorCode + "\n" + "\terrMessage: " + errorMessage, LogLevel.Verbose);
            };

            uniWebView.OnMessageReceived += (view, message) =>
            {
                // Only the "payment-result" path is handled; other messages are ignored.
                if(message.Path.Equals("payment-result"))
                {
                    // Success only when the argument is exactly "true"; a missing key counts as
                    // failure.
                    bool isSuccess = message.Args.ContainsKey("isSuccess") ? message.Args["isSuccess"].Equals("true") : false;
                    // The error text is filled only on failure, and ids only on success; missing
                    // keys give empty strings.
                    string errDescription = (!isSuccess) ? (message.Args.ContainsKey("eDesc") ? message.Args["eDesc"] : "") : "";
                    string pId = isSuccess ? (message.Args.ContainsKey("pId") ? message.Args["pId"] : "") : "";
                    string oId = isSuccess ? (message.Args.ContainsKey("oId") ? message.Args["oId"] : "") : "";

                    LoggerUtils.Log("Your payment status is: " + isSuccess + "::oId: " + oId + "::pId: " + pId, LogLevel.Verbose);
                    // Order matches OpenPaymentGateWay's callback: success, order id, payment id,
                    // error.
                    OnComplete.Invoke(isSuccess, oId, pId, errDescription);

                    Destroy(uniWebView);
                    uniWebView = null;
                }
            };
        }



    }
}
