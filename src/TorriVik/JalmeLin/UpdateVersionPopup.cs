/*
 * Popup that asks the player to update the app and then follows the update as MobileNativeManager
 * reports it. ShowMe registers the popup and shows it. OnEnable plays the intro tweens and
 * subscribes to the manager's static update events, and OnDisable removes them again. The update
 * button only asks for a check; once an update is reported available, the popup switches to
 * portrait, hides its buttons, shows progress and starts the update, then completes it on the
 * first DOWNLOADED state. Errors and a FAILED state bring the buttons back in landscape.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace TorriVik.JalmeLin
{
    public class UpdateVersionPopup : UIHandler
    {
        public TMP_Text _message, _progressText;
        [SerializeField] Button update;
        [SerializeField] RectTransform PanelSpacerRectTransform;
        [SerializeField] GameObject buttonHolder;
        Image fadeInImage;
        Transform Panel;
        UpdateType updateType;
        UpdateMode updateMode = UpdateMode.THIRD_PARTY;
        int installCountAttempt;

        private void Awake()
        {
            fadeInImage = GetComponent<Image>();
            // Panel is the first child; OnEnable relies on Awake having set both fields before it
            // runs.
            Panel = transform.GetChild(0);
        }

        private void OnEnable()
        {
            buttonHolder.SetActive(true);
            _progressText.gameObject.SetActive(false);
            // From() makes both tweens start at these values and end at the current ones, so the
            // panel grows from half size and the image fades in from alpha 0.
            Panel.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.3f).From();
            fadeInImage.DOFade(0, 0.8f).From();

            // Each subscription is paired with a removal in OnDisable, so a hidden popup stops
            // reacting and enabling it again does not add the handlers twice.
            MobileNativeManager.OnUpdateAvailable += OnUpdateAvailable;
            MobileNativeManager.OnUpdateVersionCode += OnUpdateVersionCode;
            MobileNativeManager.OnUpdateStalenessDays += OnUpdateStalenessDays;
            MobileNativeManager.OnUpdateInstallState += OnUpdateInstallState;
            MobileNativeManager.OnUpdateDownloading+= OnUpdateDownloading;
            MobileNativeManager.OnUpdateError += OnUpdateError;
        }

        private void OnDisable()
        {
            MobileNativeManager.OnUpdateAvailable -= OnUpdateAvailable;
            MobileNativeManager.OnUpdateVersionCode -= OnUpdateVersionCode;
            MobileNativeManager.OnUpdateStalenessDays -= OnUpdateStalenessDays;
            MobileNativeManager.OnUpdateInstallState -= OnUpdateInstallState;
            MobileNativeManager.OnUpdateDownloading -= OnUpdateDownloading;
            MobileNativeManager.OnUpdateError -= OnUpdateError;
        }

        /// <summary>
        /// HideMe and OnBack do nothing, so the back action leaves the popup open.
        /// </summary>
        public override void HideMe()
        {
        }

        public override void OnBack()
        {
        }

        public override void ShowMe()
        {
            update.gameObject.SetActive(true);
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            _message.text = "Please update !!! \n To enjoy the Latest version";
        }

        public void OnExitAppBtnClicked()
        {
            SingletonMonoBehaviour<GameController>.Instance.QuitGame();
        }

        public void OnUpdateAppBtnClicked()
        {
            // The popup stays up: the phone's answers come back through the update events.
            SingletonMonoBehaviour<MobileNativeManager>.Instance.CheckForUpdate(updateType, updateMode);
        }

        private void OnUpdateError(int code, string error)
        {
            // A code of -1 is logged with its message alone; any other code is logged by its
            // InstallErrorCode name.
            if (code == -1)
            {
                LoggerUtils.Log("Error : " + error, LogLevel.Verbose);

            }
            else
            {
                LoggerUtils.Log("Error Code : " + ((InstallErrorCode)code).ToString() + " :: " + error, LogLevel.Verbose);
            }
            _message.text = error;
            buttonHolder.SetActive(true);
            _progressText.gameObject.SetActive(false);
            // Restores the landscape orientation and the preferred-size button layout that
            // OnUpdateAvailable changed.
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            ContentSizeFitter contentSizeFitter = buttonHolder.GetComponent<ContentSizeFitter>();
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        }

        private void OnUpdateDownloading(long bytesDownloaded, long bytesTotal)
        {
            _message.text = "\n Downloading. Please Wait !";
            // Integer percentage: 3,000,000 of 12,000,000 bytes gives 300,000,000 / 12,000,000 =
            // 25; a total of zero throws, as long division by zero does.
            var percentage = (int)(bytesDownloaded * 100 / bytesTotal);
            _progressText.text = "Downloading : " + bytesDownloaded.ToPrettySize() + "/" + bytesTotal.ToPrettySize(true) + " ( " + percentage + "% )";
        }

        private void OnUpdateInstallState(InstallStatus state)
        {
            LoggerUtils.Log("OnUpdateInstallState:::" + state.ToString(), LogLevel.Verbose);
            LoggerUtils.Log("OnUpdateInstallState:installCountAttempt::" + installCountAttempt.ToString(), LogLevel.Verbose);
            // The counter is never reset, so only the first DOWNLOADED state of an instance
            // completes the update, and later ones are only logged, as are all states other than
            // these three.
            if (state == InstallStatus.DOWNLOADED && installCountAttempt <= 0)
            {
                installCountAttempt++;
                SingletonMonoBehaviour<MobileNativeManager>.Instance.CompleteUpdate();
            }
            else if (state == InstallStatus.FAILED)
            {
                buttonHolder.SetActive(true);
                _progressText.gameObject.SetActive(false);
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                ContentSizeFitter contentSizeFitter = buttonHolder.GetComponent<ContentSizeFitter>();
                contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            }
            else if (state == InstallStatus.DOWNLOADING)
            {
                buttonHolder.SetActive(false);
                _progressText.gameObject.SetActive(true);
            }
        }

        private void OnUpdateStalenessDays(int days)
        {
            LoggerUtils.Log("Staleness Days : " + days, LogLevel.Verbose);
        }

        private void OnUpdateVersionCode(int versionCode)
        {
            LoggerUtils.Log("Version code : " + versionCode, LogLevel.Verbose);
        }

        private void OnUpdateAvailable(bool isUpdateAvailable)
        {
            if (isUpdateAvailable)
            {
                // Resets the panel to full size before the layout changes to portrait.
                transform.GetChild(0).transform.localScale = Vector3.one;
                Screen.orientation = ScreenOrientation.Portrait;
                ContentSizeFitter contentSizeFitter = buttonHolder.GetComponent<ContentSizeFitter>();
                // MinSize set here is put back to PreferredSize on an error or a FAILED state.
                contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.MinSize;
                contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.MinSize;
                buttonHolder.SetActive(false);
                _progressText.gameObject.SetActive(true);
                SingletonMonoBehaviour<MobileNativeManager>.Instance.StartUpdate();

            }
        }
    }
}
