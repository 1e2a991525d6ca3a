/*
 * A plain menu panel that joins UIController's open-page list when shown, leaves it when hidden,
 * and hides itself on back.
 */
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class MenuPanelRummyRed : UIHandler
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
