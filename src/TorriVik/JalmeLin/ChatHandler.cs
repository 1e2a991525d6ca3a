/*
 * Slides a chat panel in and out by tweening Bg's anchored position over half a second. ShowMe
 * registers the page and activates the object before sliding to zero. HideMe unregisters at once
 * and deactivates only after sliding down to y -1800.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace TorriVik.JalmeLin
{
	public class ChatHandler : UIHandler
	{
        public RectTransform Bg;

		public override void HideMe()
		{
			SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
			Bg.DOAnchorPos(new Vector2(0, -1800), 0.5f).OnComplete(() =>
			{
                gameObject.SetActive(false);
			});
		}

		public override void OnBack()
		{
			HideMe();
		}

		public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            gameObject.SetActive(true);
            Bg.DOAnchorPos(new Vector2(0, 0), 0.5f);

        }
    }
}
