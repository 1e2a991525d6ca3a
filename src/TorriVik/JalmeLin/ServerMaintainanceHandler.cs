/*
 * Handles a server-maintenance page that joins UIController's open-page list when shown and leaves
 * it when hidden. Its OK button quits the application.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class ServerMaintainanceHandler : UIHandler
    {
        [SerializeField]
        private Button okButton;

        public override void HideMe()
        {
            UIController.Instance.RemoveFromOpenPages(this);
            gameObject.SetActive(false);
        }

        public override void ShowMe()
        {
            UIController.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Left empty, so a back action does not close this page; quitting through OK is the only
        /// way out.
        /// </summary>
        public override void OnBack()
        {
        }

        void Awake()
        {
            // okButton must be assigned in the inspector before Awake runs.
            okButton.onClick.AddListener(onClickOk);
        }

        private void onClickOk()
        {
            Application.Quit();
        }

    }
}
