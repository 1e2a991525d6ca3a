/*
 * Profile summary page that fills its avatar, name, gold amount and two indicator objects from the
 * current player data each time it is enabled. ShowMe and HideMe add it to and remove it from
 * UIController's open pages.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class ProfileOptionsRMP9 : UIHandler
    {
        [SerializeField] TMP_Text profileName;
        [SerializeField] TMP_Text profileAmount;
        [SerializeField] Image profilePic;

        /// <summary>
        /// When false, the nickname goes through GetTruncatedPlayerName with a limit of 10.
        /// </summary>
        [SerializeField] bool isDisplayFullName;

        [SerializeField] bool isColourTint;

        /// <summary>
        /// image1 is active while the first bank entry's BankStatus is false; image2 is active
        /// while KYC status is anything other than APPROVED.
        /// </summary>
        [SerializeField] GameObject image1;
        [SerializeField] GameObject image2;
        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }
        
        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
        }

        void Start()
        {
            
        }
        /// <summary>
        /// Runs on every enable, so the values are refreshed each time the page reappears, not just
        /// once.
        /// </summary>
        private void OnEnable()
        {
             
               
            profilePic.sprite = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetAvatarSprite();
            if(isDisplayFullName){
                profileName.text = SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName();
            }
            else{
                profileName.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetNickName(), 10);
            }
            profileAmount.text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetAmountAbreviation(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetGoldVal(), true);

            // Reads entry 0 of GetBankDetails, so at least one entry must exist. Example:
            // BankStatus true and KYC APPROVED hide both images; otherwise each image shows on its
            // own condition.
            image1.SetActive(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetBankDetails()[0].BankStatus == true ? false : true);
            image2.SetActive(SingletonMonoBehaviour<GameController>.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED ? false : true);
        }
    }
}
