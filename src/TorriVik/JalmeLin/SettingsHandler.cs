/*
 * Drives the settings page. Sound, vibration and volume controls write to saved preferences
 * through CommonFunctions, mirror the sound and vibration flags on GameController, and change the
 * global AudioListener volume. ShowMe registers the page with UIController and loads the controls
 * from the saved preferences. HideMe and OnBack unregister and deactivate it. The link buttons
 * open addresses read from the current player data.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace  TorriVik.JalmeLin
{
    public class SettingsHandler : UIHandler
    {


        [Header("*******Toggle Button Variables******")]
        [SerializeField] private Toggle _toggleSound;
        [SerializeField] private Toggle _toggleVibrate;
         
        [SerializeField] private Slider _volumeSlider;

        public Image bg;
        public float XOffPos = 1200f, XSlidePos = 1000f;
        public GameObject Slider;

        #region Rummy Blue Variables

        [Header("Rummy Blue Variables")]
        public RectTransform PanelTransform;
        Tween LeftOffsetTween, RightOffsetTween;

        public bool IsInGame;
        public Image PanelBG;
        Tween SlideTween;

        #endregion

        #region Rummy City Variables

        [Header("Rummy City Variables")]
        public RectTransform Settingspanel;
        public RectTransform inGameSettingspanel;


        #endregion

        /// <summary>
        /// Turning sound on sets the listener volume to exactly 1, not the saved slider volume.
        /// Turning it off sets 0. In both cases the preference and the GameController flag are
        /// written as well.
        /// </summary>
        public void Toggle_Sound_On_Off()
        {
            if (_toggleSound.isOn)
            {
                SingletonMonoBehaviour<CommonFunctions>.Instance.SetSoundPref(OnOffOption.ON);
                SingletonMonoBehaviour<GameController>.Instance.isSound = true;
                AudioListener.volume = 1;
            }
            else
            {
                SingletonMonoBehaviour<CommonFunctions>.Instance.SetSoundPref(OnOffOption.OFF);
                AudioListener.volume = 0;
                SingletonMonoBehaviour<GameController>.Instance.isSound = false;
            }
        }

        /// <summary>
        /// Only the saved preference and the GameController flag change here. Nothing is played or
        /// triggered directly.
        /// </summary>
        public void Toggle_Vibrate_On_Off()
        {
            Debug.Log(_toggleVibrate.isOn);
            if (_toggleVibrate.isOn)
            {
                SingletonMonoBehaviour<CommonFunctions>.Instance.SetVibrationPref(OnOffOption.ON);
                SingletonMonoBehaviour<GameController>.Instance.isVibrate = true;
            }
            else
            {
                SingletonMonoBehaviour<CommonFunctions>.Instance.SetVibrationPref(OnOffOption.OFF);
                SingletonMonoBehaviour<GameController>.Instance.isVibrate = false;
            }
        }

        /// <summary>
        /// The slider value is applied to the listener right away and saved. A later sound toggle
        /// replaces it with 0 or 1.
        /// </summary>
        public void OnSliderValueChanged(float val)
        {
            AudioListener.volume = val;

            SingletonMonoBehaviour<CommonFunctions>.Instance.SetVolumePref(val);
        }

        /// <summary>
        /// Each of these link handlers opens whatever address the current player data returns for
        /// that page.
        /// </summary>
        public void OpenContactUs()
        {
            Application.OpenURL(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetContactUs());
        }

        public void OpenTermsLink()
        {
            Application.OpenURL(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetTermsUrl());
        }

        public void OpenPrivacyLink()
        {
            Application.OpenURL(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetPrivacyPolicyUrl());
        }
        
        public void OpenResponsibleGamingLink()
        {
            Application.OpenURL(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetResponsibleGamingUrl());
        }
        
        
        public void OpenLearnMoreLink()
        {
            Application.OpenURL("http://cardrules.example/how-to-play");
        }

        public void OpenReFundLink()
        {
            Application.OpenURL(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetRefundPolicy());
        }

        /// <summary>
        /// The page is removed from UIController's open-page list before it is deactivated, so the
        /// list no longer holds it once it is hidden.
        /// </summary>
        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The page is activated first and then registered. The optional background slides to
        /// anchored position (0,0) over 0.4 seconds.
        /// </summary>
        public override void ShowMe()
        {
            gameObject.SetActive(true);
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);

            if (bg != null) bg.rectTransform.DOAnchorPos(new Vector3(0, 0), .4f);
            

            // The sound toggle and the volume slider are set only when assigned. The vibration
            // toggle is set unconditionally, so that reference must be assigned in the inspector.
            if (_toggleSound != null)
            {
               _toggleSound.isOn = SingletonMonoBehaviour<CommonFunctions>.Instance.GetSavedSoundPref() == OnOffOption.ON ? true : false;
            }        

            _toggleVibrate.isOn = SingletonMonoBehaviour<CommonFunctions>.Instance.GetSavedVibrationPref() == OnOffOption.ON ? true : false;

            if (_volumeSlider != null)
            {
                // The slider shows the saved volume. Because this sets the slider's value, any
                // listener wired to it, such as OnSliderValueChanged, may run and apply that
                // volume again.
                _volumeSlider.value = SingletonMonoBehaviour<CommonFunctions>.Instance.GetVolumeValue();
            }
        }

        /// <summary>
        /// Back just closes the page with no other navigation.
        /// </summary>
        public override void OnBack()
        {
            HideMe();
        }

       

       
    }
}
