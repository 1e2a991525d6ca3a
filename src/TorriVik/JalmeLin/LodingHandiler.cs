/*
 * Shows a loading or reconnection panel and keeps the two from being visible together, with the
 * reconnection panel taking precedence.
 */
using UnityEngine;
using TMPro;

namespace TorriVik.JalmeLin
{
    public class LodingHandiler : UIHandler
    {
        public TMP_Text textval;
        public override void HideMe()
        {
            this.gameObject.SetActive(false);
        }

        public override void OnBack()
        {
        }

        public override void ShowMe()
        {
            this.gameObject.SetActive(true);

            // When this object is the reconnection panel, the regular loading panel is hidden. Any
            // other panel hides itself again at once while reconnection is showing.
            if (this.gameObject == UIController.Instance.reconnectionPanel.gameObject)
            {
                UIController.Instance.loading.HideMe();
            }
            else if (UIController.Instance.reconnectionPanel.isActiveAndEnabled)
            {
                this.gameObject.SetActive(false);
            }
            ChangeText();
        }
        public void ChangeText()
        {
            if (textval == null)
                return;

            // Both branches set the same connection message; a null textval leaves the label
            // untouched.
            if (UIController.Instance.rummyInGame.gameObject.activeInHierarchy)
            {
                textval.text = "Check your internet connection...";
            }
            else
            {
                textval.text = "Check your internet connection...";
            }

        }
    }
}
