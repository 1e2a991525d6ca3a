/*
 * Shows a notification panel that hides itself 2.5 seconds after ShowMe, using a coroutine; OnBack
 * does nothing, so back navigation never closes it.
 */
using PlayFab.ClientModels;
using TorriVik.JalmeLin;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    public class Notificationpanel : UIHandler
    {
        public override void HideMe()
        {
            LoggerUtils.Log("Hide", LogLevel.Verbose);
            this.gameObject.SetActive(false);
        }

        public override void OnBack()
        {
        }

        public override void ShowMe()
        {
            LoggerUtils.Log("Show", LogLevel.Verbose);
            this.gameObject.SetActive(true);
            // Each ShowMe starts its own timer, so showing again within 2.5 seconds is still
            // hidden by the first timer.
            StartCoroutine(HideThispanel());
        }

        public IEnumerator HideThispanel()
        { 
            yield return new WaitForSeconds(2.5f);
            HideMe();
        }
    }
}
