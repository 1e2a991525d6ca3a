/*
 * Logout page that activates and joins UIController's open pages when shown, and leaves them and
 * deactivates when hidden or on back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
    public class LogoutPanelHandler : UIHandler
    {
        public override void ShowMe()
        {
            gameObject.SetActive(true);
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);

            // If the object has an Image, its alpha fades from 0 to 0.5 over half a second.
            if (GetComponent<Image>() != null)
            {
                GetComponent<Image>().DOFade(0.5f, 0.5f).From(0f);
            }
        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }
    }
}
