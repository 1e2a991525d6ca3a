/*
 * Shows and hides a plain info page, adding it to UIController's open-page list on show, removing
 * it on hide, and treating back as hide.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class InfoPanelhandler : UIHandler
    {
        public override void HideMe()
        {
            UIController.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            UIController.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
        }
    }
}
