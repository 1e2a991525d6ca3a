/*
 * Opens the serialized url in a UniWebViewSafeBrowsing view on Start, or logs an error and stops
 * when the url is empty. UniWebViewNativeResultPayload is a serializable record of identifier,
 * result code and data strings.
 */
using UnityEngine;

[System.Serializable]
public class UniWebViewNativeResultPayload {
    public string identifier;
    public string resultCode;
    public string data;
}

public class UniWebViewSafeBrowingComponent : MonoBehaviour
{
    [SerializeField] private string url;

    private void Start() {
        // Returning early means no browser view is created for a prefab without a url.
        if (string.IsNullOrEmpty(url)) {
            Debug.LogError("The `url` is empty or null. Set a valid url in the prefab before you initialize it.");
            return;
        }
        UniWebViewSafeBrowsing.Create(this.url).Show();
    }
}
