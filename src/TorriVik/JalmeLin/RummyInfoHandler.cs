/*
 * Plain info page that registers itself with UIController's open pages when shown and removes
 * itself when hidden; back simply hides it.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SocialPlatforms;

using UnityEngine.UI;
using SimpleJSON;
using TMPro;


namespace TorriVik.JalmeLin {
    public class RummyInfoHandler : UIHandler {

        public override void HideMe ()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages (this);
            this.gameObject.SetActive(false);
        }

        public override void OnBack ()
        {
            HideMe ( );
        }

        public override void ShowMe ()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages (this);
            this.gameObject.SetActive(true);
        }


    }
}
