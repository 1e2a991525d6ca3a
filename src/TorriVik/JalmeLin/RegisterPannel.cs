/*
 * Posts a new account to a web endpoint when all four fields are filled, then enters the game
 * after a valid answer. Validate sends the typed email, password, user name and mobile number,
 * plus further fields fixed in the code. RegisterResponse shows the server's message and, on
 * status "valid", updates GameController's player details and calls UIController.GuestLogin one
 * second later. An empty field makes RegisterClick do nothing and shows no notice.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

namespace TorriVik.JalmeLin
{
    public class RegisterPannel :MonoBehaviour
    {
        public TMP_InputField userName;
        public TMP_InputField password;
        public TMP_InputField email;
        public TMP_InputField phoneNumber;

        public void RegisterClick()
        {
            // All four fields must be non-empty; text made only of spaces counts as filled.
            if(email.text != "" && password.text != "" && userName.text != "" && phoneNumber.text!="")
            {
                StartCoroutine(Validate());
            }
        }
        [System.Obsolete]
        IEnumerator Validate()
        {
            LoggerUtils.Log(email.text, LogLevel.Verbose);
            var from = new WWWForm();
            from.AddField("email", email.text);
            from.AddField("password", password.text);
            from.AddField("username", userName.text);
            from.AddField("mobile", phoneNumber.text);
            // These fields are sent with values fixed here, not taken from the form.
            from.AddField("referred_by_code", "");
            from.AddField("captcha", "");
            from.AddField("otp", "123457");
            from.AddField("tpid", "91");
            from.AddField("date_of_birth", "10-07-1997");
            using (var www = UnityWebRequest.Post("https://cardgame.example/api/register", from))
            {

                yield return www.SendWebRequest();
                // A failed request shows its error; only an answer goes on to the status check in
                // RegisterResponse.
                if (www.result != UnityWebRequest.Result.Success)
                    SingletonMonoBehaviour<UIController>.Instance.showNotification(www.error);
                else
                    RegisterResponse(www.downloadHandler.text);

            }
            yield return null;
        }

        [System.Obsolete]
        public void RegisterResponse(string response)
        {
            LoggerUtils.Log(response, LogLevel.Verbose);
            SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(response);
            SingletonMonoBehaviour<UIController>.Instance.showNotification(N["message"]);
            // Only status "valid" goes on to update the player; otherwise the message is the only
            // result.
            if (N["status"] == "valid")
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
