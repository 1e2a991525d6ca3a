/*
 * Shows a modal alert with a header, a message and a button label, registers it with the UI
 * controller's open pages, and tears it down through CloseAlert. ShowMessage can schedule
 * CloseAlert after a delay. ShowMessageWithAction stores a callback that CloseAlert runs once,
 * after hiding. AlertResponse, HideMe and OnBack all route into CloseAlert, so each of these
 * dismissal paths resets the text and colour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin {
    public class AlertPopuphandler : UIHandler {
        public TMPro.TextMeshProUGUI alertMessage;
        public TMPro.TextMeshProUGUI header;
        public TMPro.TextMeshProUGUI buttonTextUi;
     
        private Action onClickAction;
        public Color clrCode = Color.white;
        public bool overWriteColor;
        Color defaultColor = Color.white;
        private void Awake() {
        }
        
        private void OnEnable() {
        }

    
        public void ShowMessage(string message, string headerText="ALERT" , string colorCode = "#FFFFFF", float delay = 0.0f) {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            buttonTextUi.text = "Okay";
            header.text = headerText;
            alertMessage.text = message;
            LoggerUtils.Log("active alert",LogLevel.Verbose);
            gameObject.SetActive(true);
            buttonTextUi.text = "Okay";
            // A zero delay leaves the alert open until dismissed. CloseAlert cancels this pending
            // call, so a manual close does not fire a second close later.
            if (delay != 0.0f) { Invoke(nameof(CloseAlert), delay); }
            
            // overWriteColor wins, and the colorCode argument is then ignored. A blank or
            // unparseable colorCode keeps the current colour, which CloseAlert last reset to
            // white.
            if (overWriteColor) {
                alertMessage.color = clrCode;
            } else {
                if (!string.IsNullOrWhiteSpace(colorCode) && ColorUtility.TryParseHtmlString(colorCode, out Color tempColor)) {
                    alertMessage.color = tempColor;
                }
            }
        }

        public void ShowMessageWithAction(string message, Action onClickAction, string headerText = "ALERT", string buttonText="Okay" ,string colorCode = "#FFFFFF")
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            header.text = headerText;
            alertMessage.text = message;
            Debug.Log("active alert");
            gameObject.SetActive(true);
            this.onClickAction = null;
            // Replaces any earlier callback, so only the most recent action runs on close.
            this.onClickAction =  onClickAction;
            buttonTextUi.text = buttonText;
            if (overWriteColor) {
                alertMessage.color = clrCode;
            } else {
                if (!string.IsNullOrWhiteSpace(colorCode) && ColorUtility.TryParseHtmlString(colorCode, out Color tempColor)) {
                    alertMessage.color = tempColor;
                }
            }
        }

        public void AlertResponse() {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudio(Audio.SELECT, 0);
            CloseAlert();
        }

        public void CloseAlert() {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            CancelInvoke(nameof(CloseAlert));
            LoggerUtils.Log("deactive alert", LogLevel.Verbose);
            gameObject.SetActive(false);
            alertMessage.text = "";
            alertMessage.color = defaultColor;
            if (onClickAction != null) {
              
                // The field is cleared before invoking, so the action cannot run twice. If the
                // callback opens a new alert with its own action, that action is not wiped by this
                // close.
                Action pendingAction = onClickAction;
                onClickAction = null;
                pendingAction.Invoke();
              
            }
        }

        public override void ShowMe() { }

        public override void HideMe() {
            CloseAlert();
        }

        public override void OnBack() {
            AlertResponse();
        }
    }
}
