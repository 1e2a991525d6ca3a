/*
 * Lets the player pick an avatar index and optionally change their nickname, then writes both to
 * the current player data. ShowMe registers the page with the UI controller's open-page list,
 * parses the stored avatar value as an index and turns on only that toggle. SelectPicture only
 * records an index, which SetProfilePicture later saves. Submitting is throttled by
 * lastAvatharUpdatedTime: a submit within 2.5 seconds of the last accepted one shows an alert, and
 * reopening within 3 seconds of it shows a loading overlay for the remaining time. Closing
 * unregisters the page and refreshes the profile and main menu screens.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class AvatharHandelar : UIHandler
    {
        /// <summary>
        /// Index that SetProfilePicture saves; ShowMe sets it from the stored avatar value and
        /// SelectPicture overwrites it.
        /// </summary>
        public int selectedIndex;
        public TMP_InputField PlayerName;
        public Toggle[] listToggle;
        public Button close_Btn;
        public Button submit_btn;

        #region Rummy Blue Variables

        [Header("Rummy Blue Variables")]
        public List<ToggleData> HeaderToggleData;

        public RectTransform PanelTransform;
        private Tween LeftOffsetTween;
        private Tween RightOffsetTween;
        public float XOffPos = 1400f;

        #endregion

        /// <summary>
        /// CommonFunctions.GetTime value at the last accepted submit. The 2.5 and 3 second windows
        /// are measured from it, and CheckUpdateTime passes the difference to Invoke as seconds.
        /// </summary>
        public double lastAvatharUpdatedTime;

        /// <summary>
        /// Each button has its runtime listeners cleared before one handler is added, so a click
        /// makes exactly one call.
        /// </summary>
        void Awake()
        {
            if (close_Btn)
            {
                close_Btn.onClick.RemoveAllListeners();
                close_Btn.onClick.AddListener(HideMe);
            }

            if (submit_btn)
            {
                submit_btn.onClick.RemoveAllListeners();
                submit_btn.onClick.AddListener(SetProfilePicture);
            }
        }

        /// <summary>
        /// SetProfilePicture ends by calling this method, so the profile and main menu refreshes
        /// pick up the new nickname and avatar.
        /// </summary>
        public override void HideMe()
        {
            gameObject.SetActive(false);
            
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            SingletonMonoBehaviour<UIController>.Instance.profile.GetComponent<ProfileHandeler>()
                .RefreshData();
            SingletonMonoBehaviour<UIController>.Instance.mainmenu.GetComponent<MainMenuHandler>()
                .RefreshData();
        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            Debug.Log($"<color=orange>Refresh Time: {lastAvatharUpdatedTime + 3d:c2} && Current Time {SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime():c2}</color>");
            // The page must be in the open-page list before CheckUpdateTime runs, because that
            // method acts only for listed pages.
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            CheckUpdateTime();
            gameObject.SetActive(true);

            // The avatar value is stored as a string and parsed as an int index; a non-numeric
            // value makes int.Parse throw FormatException.
            selectedIndex = int.Parse(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAvatarUrl());

            if (PlayerName != null)
            {
                PlayerName.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName();
            }
            ResetToggle();
        }

        /// <summary>
        /// Fewer than 3 seconds since the last submit shows the overlay and schedules HideLoading
        /// for the rest. For example, a last submit at 100.0 and now 101.2 gives a 1.8 second
        /// delay. CancelInvoke drops any earlier pending HideLoading, so it cannot close the
        /// overlay early.
        /// </summary>
        public void CheckUpdateTime()
        {
            if (SingletonMonoBehaviour<UIController>.Instance.openedPages.Contains(this))
            {
                if (lastAvatharUpdatedTime + 3d >
                    SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime())
                {
                    SingletonMonoBehaviour<UIController>.Instance.ShowLoading();
                    CancelInvoke("HideLoading");
                    Invoke("HideLoading",
                        (float)(lastAvatharUpdatedTime + 3d -
                                SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime()));
                }
            }
        }
        
        public void ResetToggle()
        {
            foreach (var toggle in listToggle)
            {
                toggle.isOn = false;
            }
            // All toggles are cleared first, so only the one at the stored index is left on. That
            // index must be within listToggle's bounds.
            listToggle[int.Parse(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAvatarUrl())].isOn = true;
        }

        public void SelectPicture(int id)
        {
            selectedIndex = id;
        }

        public void SetProfilePicture()
        {
            // A submit within 2.5 seconds of the last accepted one is rejected. With a last submit
            // at 100.0, a submit at 102.0 is rejected and one at 102.6 passes. The timestamp
            // changes only after this check, so rejected attempts do not extend the window.
            if (lastAvatharUpdatedTime + 2.5d > SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime())
            {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage(
                    "Server is busy, Please try sometime later.", "ALERT");
                return;
            }
            lastAvatharUpdatedTime = SingletonMonoBehaviour<CommonFunctions>.Instance.GetTime();

            if(PlayerName != null)
            {
                // The nickname changes only when the field is non-empty and differs from the
                // current name. Clearing the field keeps the old name.
                if(PlayerName.text!="" && PlayerName.text != SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName())
                {
                    SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.SetNickName(PlayerName.text);
                    LoggerUtils.Log("name Change");
                }
                else
                {
                    LoggerUtils.Log("name not Change");
                }

            }
            // The avatar index is saved whether or not the nickname changed.
            SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.SetAvatarIndex(selectedIndex);

            HideMe();
        }

        private void HideLoading()
        {
            SingletonMonoBehaviour<UIController>.Instance.HideLoading();
        }
    }
}
