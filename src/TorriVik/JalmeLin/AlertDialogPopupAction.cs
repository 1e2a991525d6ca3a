/*
 * Shows a modal confirm dialog with a message, a header, two button labels and a title sprite
 * picked from the header, and runs a caller-supplied action for each button. ShowMessageWithAction
 * stores both actions in fields, registers the dialog with UIController and activates it. The
 * buttons, OnBack and HideMe all end in CloseAlert, which clears the texts, unregisters the dialog
 * and runs the pending negative action at most once. The negative action therefore also runs when
 * the dialog closes by timeout, back or HideMe, while the positive button drops it before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class AlertDialogPopupAction : UIHandler
    {
        public TextMeshProUGUI alertMessageTxt;
        public TextMeshProUGUI headerTxt;
        public TextMeshProUGUI positiveTxt;
        public TextMeshProUGUI negativeTxt;
        /// <summary>
        /// Pending callbacks for the open dialog; ShowMessageWithAction sets them, and the button
        /// handlers or CloseAlert clear them.
        /// </summary>
        private Action onPositiveClickAction = null;
        private Action onNegativeClickAction = null;

        public Image TitleImg;

        [Header("Cool Cards Rummy Variables")]
        //List of all the sprites which we are using in the game
        public List<TitleSpriteData> SpriteData = new List<TitleSpriteData>();

        private void OnEnable()
        {
           
        }

        public void ShowLogoutPanel()
        {
            // The Close action is also the negative action, so CloseAlert runs it; its own HideMe
            // re-enters CloseAlert, finds the field already cleared and does not recurse.
            ShowMessageWithAction("Are you sure, you want to Logout?", () => {
                SingletonMonoBehaviour<GameController>.Instance.LogOut();
                this.HideMe();
            }, () => { this.HideMe(); }, "Logout", "", "Continue", "Close");
        }

        public void ShowMessageWithAction(string dialogMsg, Action onPositiveClickAction, Action onNegativeClickAction, string headerMsg = "ALERT", string hintInfoMsg = "", string positiveBtnMsg = "Yes", string negativeBtnMsg = "No", float delay = 0)
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            alertMessageTxt.text = dialogMsg;
            headerTxt.text = headerMsg;
            positiveTxt.text = positiveBtnMsg;
            negativeTxt.text = negativeBtnMsg;
            this.gameObject.SetActive(true);
            this.onPositiveClickAction = onPositiveClickAction;
            this.onNegativeClickAction = onNegativeClickAction;
            // A non-zero delay closes the dialog by itself through CloseAlert, which then runs the
            // negative action as on a dismiss.
            if (delay != 0)
            {
                Invoke("CloseAlert", delay);
            }

            //Assinging title sprite referance from sprite atlas based on the title name which is called
            if (headerMsg.ToLower().Contains("alert"))
            {
                // Keywords are tested in the order alert, exit, logout, previous, so a header such
                // as "Exit Alert" gets the alert sprite. The default header "ALERT" matches the
                // first test. First throws when no SpriteData name contains the keyword, and a
                // header with none of the keywords keeps the previous sprite.
                TitleImg.sprite = SpriteData.First<TitleSpriteData>(x => x.SpriteName.ToLower().Contains("alert")).TitleSprite;
            }
            else if (headerMsg.ToLower().Contains("exit"))
            {
                TitleImg.sprite = SpriteData.First<TitleSpriteData>(x => x.SpriteName.ToLower().Contains("exit")).TitleSprite;
            }
            else if (headerMsg.ToLower().Contains("logout"))
            {
                TitleImg.sprite = SpriteData.First<TitleSpriteData>(x => x.SpriteName.ToLower().Contains("logout")).TitleSprite;
            }
            else if (headerMsg.ToLower().Contains("previous"))
            {
                TitleImg.sprite = SpriteData.First<TitleSpriteData>(x => x.SpriteName.ToLower().Contains("previous")).TitleSprite;
            }

            TitleImg.SetNativeSize();
        }

        public void OnPositiveBtnClicked()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.SELECT);
            if (onPositiveClickAction != null)
            {
                onNegativeClickAction = null;
                onPositiveClickAction();
                // Both actions are cleared before CloseAlert, so CloseAlert does not run the
                // negative action after it.
                onPositiveClickAction = null;
            }
            CloseAlert();
        }

        public void OnNegativeBtnClicked()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.DESELECT);
            CancelInvoke("CloseAlert");
            CloseAlert();
        }

        public void CloseAlert()
        {
            CancelInvoke("CloseAlert");
            this.gameObject.SetActive(false);
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            alertMessageTxt.text = "";
            headerTxt.text = "";
            positiveTxt.text = "";
            negativeTxt.text = "";
            if (onNegativeClickAction != null)
            {
                // The action is copied and the field nulled before the call, so an action that
                // itself closes the dialog re-enters CloseAlert with nothing left to run.
                Action negativeAction = onNegativeClickAction;
                onNegativeClickAction = null;
                negativeAction();
            }
        }



        /// <summary>
        /// Left empty; the dialog is shown only through ShowMessageWithAction.
        /// </summary>
        public override void ShowMe()
        {
        }

        public override void HideMe()
        {
            CloseAlert();
        }

        /// <summary>
        /// Back counts as the negative button, including its sound and its action.
        /// </summary>
        public override void OnBack()
        {
            OnNegativeBtnClicked();
        }

    }
}
