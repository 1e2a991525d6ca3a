/*
 * UIHandler that only activates or deactivates its GameObject; back does nothing.
 */
using TorriVik.JalmeLin;

namespace TorriVik.Rummy
{
    public class RummyGameUIHandler : UIHandler
    {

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
        }
    }
}
