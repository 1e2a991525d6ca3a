/*
 * Fits the attached RectTransform's anchors to the screen's safe area, once in Awake.
 */
using UnityEngine;

namespace TorriVik.JalmeLin
{
	[RequireComponent(typeof(RectTransform))]
	public class Safearea : MonoBehaviour
	{
		void Awake()
		{
			RectTransform Panel = GetComponent<RectTransform>();
			Rect safeArea = Screen.safeArea;

			Vector2 anchorMin = safeArea.position;
			Vector2 anchorMax = safeArea.position + safeArea.size;
			// Dividing by screen size turns pixels into 0–1 anchor fractions. Example: a safe-area
			// x of 44 on a 2436-pixel-wide screen gives an anchor of about 0.018.
			anchorMin.x /= Screen.width;
			anchorMin.y /= Screen.height;
			anchorMax.x /= Screen.width;
			anchorMax.y /= Screen.height;
			Panel.anchorMin = anchorMin;
			Panel.anchorMax = anchorMax;
		}
	}
}
