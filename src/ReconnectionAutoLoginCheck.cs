/*
 * Half a second after this object is disabled, starts a location fetch if the login view is
 * showing and no location coroutine is running.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using TorriVik.JalmeLin;

public class ReconnectionAutoLoginCheck : MonoBehaviour
{
    private async void OnDisable()
    {
        await Task.Delay(TimeSpan.FromSeconds(0.5f));
        if (UIController.Instance.login.gameObject.activeSelf && GameController.Instance.LocationCoroutine == null)
            GameController.Instance.StartLocationFetch();
    }
}
