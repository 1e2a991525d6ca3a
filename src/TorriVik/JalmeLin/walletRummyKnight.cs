/*
 * A plain wallet page: ShowMe adds it to the UIController's open pages before activating it,
 * HideMe removes it before deactivating it, and back simply hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class walletRummyKnight : UIHandler
    {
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
    }
}
