/*
 * Shows a panel that counts down five seconds while a fill image drains to empty, then signs the
 * user out to the login screen. When the count reaches zero, it leaves any running game, hides
 * each panel in gameUiActivePanels, hides itself and the main menu, and shows login.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin {
    public class MultipleLoginDetectionHandler : UIHandler {
        public List<UIHandler> gameUiActivePanels;

        public Image autoLogoutTimer;
        public int countdownTime;
        public TMP_Text countDownText;

        public void Start() {
            ShowMe();
        }

        public override void HideMe() {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void OnBack() {
        }

        public override void ShowMe() {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            // StartCoroutine runs the coroutine up to its first yield immediately, so
            // countdownTime is already 5 when the tween below reads it. The fill therefore drains
            // over five seconds, in step with the text.
            StartCoroutine(CountDownTimeStart());
            autoLogoutTimer.fillAmount = 1f;
            _ = autoLogoutTimer.DOFillAmount(0f, countdownTime).SetEase(Ease.Linear);
            countDownText.text = "5";
        }

        private IEnumerator CountDownTimeStart() {
            countdownTime = 5;
            countDownText.text = countdownTime.ToString();
            while (countdownTime > 0) {
                yield return new WaitForSeconds(1);
                countdownTime--;
                countDownText.text = countdownTime.ToString();
            }
            LogoutFromPrimaryAccounts();
        }

        /// <summary>
        /// Exit runs first while isInGame still reflects the running game. Only after that are the
        /// registered panels, this panel and the main menu hidden and the login page shown.
        /// </summary>
        public void LogoutFromPrimaryAccounts() {
            if (SingletonMonoBehaviour<GameController>.Instance.isInGame) {
                GameManager.instance.Exit(true);
            }

            foreach (UIHandler handler in gameUiActivePanels) {
                handler.HideMe();
            }

            HideMe();
            SingletonMonoBehaviour<UIController>.Instance.mainmenu.HideMe();
            SingletonMonoBehaviour<UIController>.Instance.login.ShowMe();
        }
    }
}
