/*
 * Runs a short loading countdown when shown. It hides itself afterward, but only if the slider
 * ends at 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{ 
     public class AutoLoginLoader : UIHandler
    {
        public Slider slider;
        public Image loadFill;
        private int value = 0;

        public override void HideMe()
        {
            gameObject.SetActive(false);
        }

        public override void OnBack()
        {
           
        }

        public override void ShowMe()
        {
            gameObject.SetActive(true);
            StartCoroutine(StartCountdown()); 
            
        }

        public IEnumerator StartCountdown()
        {
            
            // The value climbs 0 to 90 and then 90 to 100, waiting 0.01 s of unscaled time per
            // step. The slider is set only once, after both loops.
            for (int i=0;i<=90;i++)
            {
                yield return new WaitForSecondsRealtime(0.01f);
                value = i;
            } 
            for (int i =90; i <= 100; i++)
            {
                yield return new WaitForSecondsRealtime(0.01f);
                value = i;
            }
            slider.value = value;

            // Unity clamps Slider.value to its range, so with a 0–1 slider the 100 becomes 1 and
            // the panel hides after half a second.
            if (slider.value == 1)
            {
                yield return new WaitForSecondsRealtime(0.5f);
                HideMe();
            }

        }
    }
}
