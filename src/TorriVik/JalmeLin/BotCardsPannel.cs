/*
 * Slides this object between two vertical positions by passing a start position, an end position
 * and this transform to CommonFunctions.Transform_Object.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TorriVik.JalmeLin
{
    public class BotCardsPannel : MonoBehaviour
    {
        public void ShowWindow()
        {
            // Showing goes from (0, 2000) to (0, 0); HideWindow passes the same two points in
            // reverse order.
            SingletonMonoBehaviour<CommonFunctions>.Instance.Transform_Object(new Vector2(0, 2000), new Vector2(0,0), transform);
        }
        public void HideWindow()
        {
            SingletonMonoBehaviour<CommonFunctions>.Instance.Transform_Object(new Vector2(0, 0), new Vector2(0          , 2000), transform);
        }
    }
}
