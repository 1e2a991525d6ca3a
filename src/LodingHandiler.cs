/*
 * Shows and hides this screen by toggling its GameObject's active state; back navigation does
 * nothing here.
 */
using TorriVik;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LodingHandiler : UIHandler
{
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
    }
}
