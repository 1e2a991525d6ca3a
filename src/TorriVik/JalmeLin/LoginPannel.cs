/*
 * Posts the typed login to a web endpoint and enters the game after a valid answer, or falls back
 * to guest entry when a field is empty. Validate sends username and password as a form.
 * LoginResponse shows the server's message and, on status "valid", updates GameController's player
 * details. Both paths reach UIController.GuestLogin through loginGeust one second later.
 */
using SimpleJSON;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

namespace TorriVik.JalmeLin
{
    public class LoginPannel : MonoBehaviour
    {
        public TMP_InputField email;
        public TMP_InputField password;
        // Start is called before the first frame update
        void Start()
        {
           
        }

        public void LoginClick()
        {
            // An empty field skips the request: local player data is set, a notice is shown and
            // guest entry follows.
            if(email.text != "" && password.text != "")
            {
                StartCoroutine(Validate());
            }
            else
            {
                SingletonMonoBehaviour<GameController>.Instance.SetPlayerData();
                StartCoroutine(loginGeust());
                SingletonMonoBehaviour<UIController>.Instance.showNotification("Please Fill All Details");
            }
        }
        IEnumerator Validate()
        {
            LoggerUtils.Log(email.text, LogLevel.Verbose);
            var from = new WWWForm();
            from.AddField("username", email.text);
            from.AddField("password", password.text);
            using (var www = UnityWebRequest.Post("https://cardgame.example/api/login", from))
            {

                yield return www.SendWebRequest();
                // A failed request shows its error; only an answer is parsed.
                if (www.result != UnityWebRequest.Result.Success)
                    SingletonMonoBehaviour<UIController>.Instance.showNotification(www.error);
                else
                    LoginResponse(www.downloadHandler.text);

            }
            yield return null;
        }

        public void LoginResponse(string response)
        {
            LoggerUtils.Log(response, LogLevel.Verbose);
            JSONNode N = JSON.Parse(response);
            SingletonMonoBehaviour<UIController>.Instance.showNotification(N["message"]);
            // Any other status leaves the player on this panel with only the server's message
            // shown.
            if(N["status"]== "valid")
            {
                SingletonMonoBehaviour<GameController>.Instance.UpdatePlayerDetails(N);
                StartCoroutine(loginGeust());
            }

        }

        IEnumerator loginGeust()
        {
            // Waits one second of scaled game time before GuestLogin runs.
            yield return new WaitForSeconds(1);
            SingletonMonoBehaviour<UIController>.Instance.GuestLogin();
        }
    }
}
