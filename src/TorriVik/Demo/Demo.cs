/*
 * Logs one warning at start-up, then counts Space key presses and logs the running total after
 * each press.
 */
using UnityEngine;

namespace TorriVik.Demo
{
    public class Demo : MonoBehaviour
    {
        private int tapCount = 0;

        void Awake()
        {

        }
        private void Start()
        {
            LoggerUtils.LogWarning("FirstLog", LogLevel.Normal);
        }

        // Update is called once per frame
        void Update()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding Space counts as
            // one tap.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                tapCount += 1;
                LoggerUtils.Log("Tap Count ::" + tapCount);
            }
        }
    }

}
