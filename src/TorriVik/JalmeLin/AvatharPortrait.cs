/*
 * Lets the player edit a nickname and pick an avatar colour index. The current values are loaded
 * from the player data when the panel opens. Picks are only previewed until submit, which saves
 * them and closes the panel. Closing also refreshes the profile and main menu screens.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TorriVik.JalmeLin
{
    public class AvatharPortrait : UIHandler
    {
        
        public int selectedIndex;
        public TMP_InputField PlayerName;
        public Toggle[] listToggle;
        public Image ProfilePicType;
      
        public Button close_Btn, submit_btn;

        /// <summary>
        /// RemoveAllListeners clears only listeners added in code, so running this again cannot
        /// stack duplicate handlers.
        /// </summary>
        private void Awake()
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
        /// The profile and main menu are refreshed here, so they show whatever SetProfilePicture
        /// just saved.
        /// </summary>
        public override void HideMe()
        {
            UIController.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
            UIController.Instance.profile.GetComponent<ProfileHandeler>().RefreshData();
            UIController.Instance.mainmenu.GetComponent<MainMenuHandler>().RefreshData();
        }

        public override void OnBack() => HideMe();

        public override void ShowMe()
        {
            UIController.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);

            // The stored avatar URL is treated as a numeric index. int.Parse throws on non-numeric
            // text, and the index must fit both avatharColourCode and listToggle.
            selectedIndex = int.Parse(GameController.Instance.CurrentPlayerData.GetAvatarUrl());
            ProfilePicType.color = GameController.Instance.avatharColourCode[selectedIndex];
            PlayerName.text = GameController.Instance.CurrentPlayerData.GetNickName();
            ResetToggle();
        }

        public void ResetToggle() {
            foreach (var toggle in listToggle)
            {
                toggle.isOn = false;
            }
            listToggle[int.Parse(GameController.Instance.CurrentPlayerData.GetAvatarUrl())].isOn = true;
        }

        /// <summary>
        /// Only previews the colour and remembers the index; nothing is saved until
        /// SetProfilePicture.
        /// </summary>
        public void SelectPicture(int id)
        {
            ProfilePicType.color = GameController.Instance.avatharColourCode[id];
            selectedIndex = id;
        }

        public void SetProfilePicture()
        {
            // The nickname is saved only when it is non-empty and differs from the current one.
            if(PlayerName.text != null)
            {
                if (PlayerName.text != "" && PlayerName.text != GameController.Instance.CurrentPlayerData.GetNickName())
                {
                    GameController.Instance.CurrentPlayerData.SetNickName(PlayerName.text);
                    LoggerUtils.Log("name Change", LogLevel.Verbose);
                }
                else
                {
                    LoggerUtils.Log("name not Change", LogLevel.Verbose);
                }
            }
            // The colour index is saved every time, even when the name is unchanged.
            GameController.Instance.CurrentPlayerData.SetAvatarColorCode(selectedIndex);

            HideMe();
        }



        
    }

   
}
