/*
 * Shows the player's payment transactions as a paged list, plus a detail view for a single entry.
 * ShowMe clears the detail view and rebuilds the shared request parameters (player id, game name,
 * payment token). It then shows the loading indicator and schedules FetchTransactionData after 1.5
 * seconds. Each successful response appends one row per transaction. While more pages remain, the
 * more button is rewired to request next_page_url with the same parameters, so rows accumulate.
 * HideMe destroys the rows, drops the button listener and cancels a fetch that is still pending.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

namespace TorriVik.JalmeLin
{
    public class TransacHistoryPanelHandler : UIHandler
    {
        /// <summary>
        /// Sent with every history request, including later pages from the more button; cleared and
        /// rebuilt on each ShowMe so the current payment token is used.
        /// </summary>
        List<KeyValuePojo> getHistoryParams = new List<KeyValuePojo>();

        /// <summary>
        /// The list panel and the detail panel are switched against each other by OnClickInfo and
        /// OnClickDoneButton.
        /// </summary>
        [SerializeField] GameObject transacHistoryInfoPanel, transacHistoryPanel;
        [SerializeField] GameObject transacHistoryRowParent;
        [SerializeField] GameObject scrollHandlerGo;
        [SerializeField] TransactionRowItem transacHistoryRowItem;
        [SerializeField] TextMeshProUGUI amountTxt, typeTxt, dateTxt, pIdTxt, statusTxt;
        [SerializeField] Button moreBtn;

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            // Pages only ever append rows, so the rows are destroyed here to make the next ShowMe
            // start from an empty list.
            foreach (Transform item in transacHistoryRowParent.transform)
            {
                Destroy(item.gameObject);
            }
            // Drops the next-page handler captured from the last response, so it cannot fire after
            // the panel is reopened.
            moreBtn.onClick.RemoveAllListeners();
            this.gameObject.SetActive(false);
            // Cancels the delayed fetch by name if the panel closes within 1.5 seconds of opening;
            // otherwise rows would be appended to a hidden panel.
            CancelInvoke("FetchTransactionData");
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            // Returns to the list view with blank detail texts before any data arrives.
            OnClickDoneButton();
            this.gameObject.SetActive(true);
            getHistoryParams.Clear();
            getHistoryParams.Add(new KeyValuePojo("uniqueId", SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID()));
            getHistoryParams.Add(new KeyValuePojo("gameName", "Cool Cards 13"));
            getHistoryParams.Add(new KeyValuePojo("paymentToken", SingletonMonoBehaviour<GameController>.Instance.SetPaymentToken()));
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            // The fetch is started by its method name as a string, so renaming
            // FetchTransactionData also means changing this string and the one in HideMe.
            Invoke("FetchTransactionData", 1.5f);
        }

        public void FetchTransactionData()
        {
            CallHistoryApiAndAppendData(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPaymentTransactionUrl());
        }

        public override void OnBack()
        {
            HideMe();
        }

        /// <summary>
        /// Called through each row's click callback with that row's own JSON, and fills the detail
        /// texts from it.
        /// </summary>
        public void OnClickInfo(JSONNode transactionNode)
        {
            transacHistoryPanel.gameObject.SetActive(false);
            transacHistoryInfoPanel.gameObject.SetActive(true);
            amountTxt.text = transactionNode["transaction_amount"];
            if (string.IsNullOrEmpty(transactionNode["trans_type"].ToString()))
            {
                typeTxt.text = "Deposit";
            }
            else
            {
                typeTxt.text = transactionNode["trans_type"];
            }
            dateTxt.text = transactionNode["transaction_date"];
            pIdTxt.text = transactionNode["transaction_id"];
            statusTxt.text = transactionNode["transaction_status"];
        }

        public void OnClickDoneButton()
        {
            transacHistoryInfoPanel.gameObject.SetActive(false);
            transacHistoryPanel.gameObject.SetActive(true);
            amountTxt.text = string.Empty;
            typeTxt.text = string.Empty;
            dateTxt.text = string.Empty;
            pIdTxt.text = string.Empty;
            statusTxt.text = string.Empty;
        }

        /// <summary>
        /// Fetches one page and appends its rows. Later pages come back through this same method
        /// from the more button's listener.
        /// </summary>
        void CallHistoryApiAndAppendData(string url)
        {
            LoggerUtils.Log("url::" + url, LogLevel.Verbose);
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.GET_METHOD, url, getHistoryParams, (isSuccess, error, body) =>
            {
                // On a transport failure the loading indicator is hidden and the error is only
                // logged; the player sees no message.
                if (!isSuccess)
                {
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    LoggerUtils.LogError(error);
                    return;
                }
                LoggerUtils.Log(body, LogLevel.Verbose);
                JSONNode node = JSON.Parse(body);
                // Any code other than 200 (201 included), or a body without success.data, is a
                // service-side failure and reported to the player.
                if (!(node["code"] == 200) || !node.HasKey("success") || !node["success"].HasKey("data"))
                {
                    SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Error Fetching Transaction History", "Error", "#FFFFFF", 0);
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    return;
                }
                if (node["code"] == 200)
                {
                    if (node.HasKey("success"))
                    {
                        if (node["success"].HasKey("data"))
                        {
                            var success = node["success"];
                            foreach (JSONNode transactionNode in success["data"])
                            {
                                TransactionRowItem rowItem = Instantiate(transacHistoryRowItem);
                                rowItem.transform.SetParent(transacHistoryRowParent.transform);
                                rowItem.transform.localScale = Vector3.one;
                                // Each callback captures its own loop node, so a click opens the
                                // details of that row and not of the last one.
                                rowItem.Init(transactionNode["transaction_amount"], transactionNode["trans_type"], () => OnClickInfo(transactionNode));
                            }
                            JSONNode nextUrl = success["next_page_url"];
                            var currentPage = success["current_page"].AsInt;
                            var lastPage = success["last_page"].AsInt;
                            var total = success["total"].AsInt;
                            // Example: on page 3 of 3 the button is disabled. With total 7 it is
                            // disabled whatever the page numbers say. With page 1 of 4 and total
                            // 35 it is enabled and bound to next_page_url.
                            if (currentPage == lastPage || total < 10)
                            {
                                moreBtn.interactable = false;
                            }
                            else
                            {
                                moreBtn.interactable = true;
                                // Old listeners are removed before adding the new one, so one
                                // click requests exactly one page.
                                moreBtn.onClick.RemoveAllListeners();
                                moreBtn.onClick.AddListener(() => CallHistoryApiAndAppendData(nextUrl));
                            }
                            // The loading indicator stays up until all rows of the page are built.
                            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                        }
                    }
                }
            }, 20);
        }
    }
}
