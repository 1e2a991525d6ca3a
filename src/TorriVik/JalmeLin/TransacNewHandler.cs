/*
 * Holds text fields for one transaction plus references for an expandable details row: two
 * positions, an arrow button and up and down sprites. Nothing in this code fills the texts or
 * moves the row. The methods only register or unregister the page with the UI controller and
 * switch its active state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

namespace TorriVik.JalmeLin
{
    public class TransacNewHandler : UIHandler
    {
        [Header("TransacRow")]
        public TextMeshProUGUI slNumber;
        [Header("TransacRow")]
        public TextMeshProUGUI transacDate;
        [Header("TransacRow")]
        public TextMeshProUGUI transacMode;
        [Header("TransacRow")]
        public TextMeshProUGUI transacAmount;
        [Header("TransacRow")]
        public TextMeshProUGUI transacId;
        [Header("TransacRow")]
        public TextMeshProUGUI transacStatus;

        public RectTransform transacDetailsRow;
        public Vector2 startPoint, endPoint;
        public Button downArrowButton;
        public Sprite downArrow, upArrow;

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Back navigation goes through HideMe, so the page is also removed from the open pages.
        /// </summary>
        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            this.gameObject.SetActive(true);

        }
    }
}
