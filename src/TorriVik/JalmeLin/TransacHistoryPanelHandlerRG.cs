/*
 * A variant of the transaction history panel that numbers its rows and raises an alert when there
 * is nothing to show. ShowMe clears old rows, rebuilds the request parameters, resets the row
 * counter to 1 and starts a coroutine. The coroutine shows loading, waits one second, prefixes
 * relative URLs with a base address and requests the page. Each successful page appends rows
 * numbered on from earlier pages, and the more button restarts the coroutine with next_page_url.
 * Failures and an empty first page go through TransactionIssue, whose alert action closes the
 * panel; HideMe also reopens the wallet screen when one exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

namespace TorriVik.JalmeLin
{
    public class TransacHistoryPanelHandlerRG : UIHandler
    {
        /// <summary>
        /// Shared by the first request and every later page request; rebuilt on each ShowMe.
        /// </summary>
        List<KeyValuePojo> getHistoryParams = new List<KeyValuePojo>();

        [SerializeField] GameObject transacHistoryRowParent;
        [SerializeField] GameObject scrollHandlerGo;
        [SerializeField] TransactionRowItemRG transacHistoryRowItem;
        [SerializeField] Button moreBtn;
        public  GameObject loading;

        public GameObject transacBlurBG;
        public WithdrawHandeler withdrawHandler;

        [Header("Rummy Blue Variabls")]
        public RectTransform PanelBG;
        /// <summary>
        /// Off-screen vertical position that ResetPanel moves the panel background to.
        /// </summary>
        public float PanelOffYPos = -2000f;
        public TMPro.TMP_Text InfoTxt;
        Tween PanelTween;

        public GameObject LoadMoreBtn, closeButton;

        [Header("R_Neon Variables")]
        public Toggle GameTog;
        public UIHandler HistoryPanel;
        

        /// <summary>
        /// Besides clearing rows and the more-button listener, closing reopens the wallet screen if
        /// the UI controller has one.
        /// </summary>
        public override void HideMe()
        {
            if (closeButton != null)
            {
                closeButton.SetActive(false);
            }

            foreach (Transform item in transacHistoryRowParent.transform)
            {
                Destroy(item.gameObject);
            }

            SingletonMonoBehaviour<UIController>.Instance.WalletScreen?.ShowMe();
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            moreBtn.onClick.RemoveAllListeners();
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Meant for a toggle's change event: the panel opens only when the toggle turns on, and
        /// turning it off does nothing here.
        /// </summary>
        public void ShowPanel(Toggle toggle)
        {
            if (toggle.isOn)
            {
                ShowMe();
            }
        }

        /// <summary>
        /// Serial number for the next row. It is reset only in ShowMe, so numbering continues
        /// across pages.
        /// </summary>
        int i = 1;
        public override void ShowMe()
        {
            if (closeButton != null)
            {
                closeButton.SetActive(true);
            }

            // Rows are cleared here too, because ShowMe can run again through GetHistory or
            // ShowPanel while the panel is already open.
            foreach (Transform item in transacHistoryRowParent.transform)
            {
                Destroy(item.gameObject);
            }

            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            this.gameObject.SetActive(true);
            getHistoryParams.Clear();
            getHistoryParams.Add(new KeyValuePojo("uniqueId", SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPlayfabID()));
            getHistoryParams.Add(new KeyValuePojo("gameName", "Cool Cards 13"));
            getHistoryParams.Add(new KeyValuePojo("paymentToken", SingletonMonoBehaviour<GameController>.Instance.SetPaymentToken()));
            LoggerUtils.Log("run trans", LogLevel.Verbose);
            
            // Reset before the first request so the first row is numbered 1.
            i = 1;
            StartCoroutine(CallHistoryApiAndAppendData(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPaymentTransactionUrl()));
        }

        public void ResetPanel()
        {
            PanelBG.anchoredPosition = new Vector2(PanelBG.anchoredPosition.x, PanelOffYPos);
        }

        public void GetHistory()
        {
            ShowMe();
        }

        public override void OnBack()
        {
            HideMe();
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        public void onclosebutton()
        {
            HideMe();
        }

        IEnumerator CallHistoryApiAndAppendData(string url)
        {
            SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
            // Waits one second with loading visible before sending the request.
            yield return new WaitForSeconds(1);

            // A URL that does not start with "htt" is treated as a relative path and joined to the
            // base address, for example a bare page path taken from next_page_url.
            if (url.Substring(0, 3) != "htt")
            {
                url = "https://api.cardgame.example/" + url;
            }

            LoggerUtils.Log("url::" + url, LogLevel.Verbose);
            SingletonMonoBehaviour<WebApiManager>.Instance.GetNetWorkCall(NetworkCallType.GET_METHOD, url, getHistoryParams, (isSuccess, error, body) =>
            {
                // A transport failure shows a "Backend Issue" alert, and the panel closes when the
                // player confirms it.
                if (!isSuccess)
                {
                    SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                    TransactionIssue("Backend Issue");
                    LoggerUtils.LogError(error);
                    return;
                }
                LoggerUtils.Log(body, LogLevel.Verbose);
                JSONNode node = JSON.Parse(body);
                // Code 201 shows an error message but leaves the panel open.
                if (node["code"] == 201)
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
                            Debug.Log("transaction history");
                            var success = node["success"];
                            Debug.Log("transaction history  :" + success["data"].Count);
                            // Iterating the data node yields key/value pairs, and each pair's
                            // Value holds one transaction.
                            foreach (KeyValuePair<string, JSONNode> transactionNode in success["data"])
                            {
                                TransactionRowItemRG rowItem = Instantiate(transacHistoryRowItem, transacHistoryRowParent.transform);
                                rowItem.transform.localScale = Vector3.one;
                                // The serial runs on across pages: if page one adds rows 1 to 10,
                                // page two starts at 11.
                                rowItem.Init(transactionNode.Value["transaction_amount"], transactionNode.Value["trans_type"], transactionNode.Value["transaction_date"], transactionNode.Value["transaction_id"], transactionNode.Value["transaction_status"], i.ToString());
                                i++;
                            }
                            // The counter is still 1 only when no row has been added since ShowMe,
                            // meaning the first page was empty. An empty later page does not reach
                            // this.
                            if(i == 1)
                            {
                                TransactionIssue();
                                return;
                            }
                            LoggerUtils.Log(success.ToString(), LogLevel.Verbose);
                            JSONNode nextUrl = success["next_page_url"];
                            var currentPage = success["current_page"].AsInt;
                            var lastPage = success["last_page"].AsInt;
                            var total = success["total"].AsInt;
                            if (currentPage == lastPage || total < 10)
                            {
                                moreBtn.interactable = false;
                            }
                            else
                            {
                                moreBtn.interactable = true;
                                moreBtn.onClick.RemoveAllListeners();
                                // Later pages go through the coroutine again, so they get the same
                                // delay and URL prefix check.
                                moreBtn.onClick.AddListener(() => StartCoroutine(CallHistoryApiAndAppendData(nextUrl)));
                            }
                            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
                            
                            return;
                        }
                    }
                }
                // Reached for code 200 without success.data and for any code other than 200 or
                // 201.
                TransactionIssue();
            }, 20);
        }


        /// <summary>
        /// Hides loading at once, without waiting for confirmation. Pressing Okay closes the panel
        /// and triggers a swipe down if a SwipeDetector instance exists.
        /// </summary>
        public void TransactionIssue(string issue = "No Transaction Records")
        {
            SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessageWithAction(issue, () =>
            {
                Debug.Log("NoTransactionTime");
                HideMe();
                SwipeDetector.instance?.OnSwipeDown();
            }, "ALERT", "Okay", "#FFFFFF");
            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
        }
    }
}
