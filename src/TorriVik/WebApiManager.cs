using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace TorriVik
{
    /// <summary>
    /// Sends the game's web requests (internet check, payments, file upload, IFSC lookup) and
    /// answers onComplete(isSuccess, error, body). isSuccess means the server answered, whatever
    /// its status: the callers read the body (e.g. a "Not Found" IFSC answer, or "code" fields).
    /// </summary>
    public class WebApiManager : SingletonMonoBehaviour<WebApiManager>
    {
        /// <summary>
        /// GET sends the parameters as the query string, the POST types as a JSON object or as a
        /// form. timeout is in seconds.
        /// </summary>
        public void GetNetWorkCall(NetworkCallType type, string url, List<KeyValuePojo> parameters, Action<bool, string, string> onComplete, int timeout = 30)
        {
            StartCoroutine(SendRequest(type, url, parameters ?? new List<KeyValuePojo>(), onComplete, timeout));
        }

        IEnumerator SendRequest(NetworkCallType type, string url, List<KeyValuePojo> parameters, Action<bool, string, string> onComplete, int timeout)
        {
            UnityWebRequest request;
            switch (type)
            {
                case NetworkCallType.POST_METHOD_USING_JSONDATA:
                    request = UnityWebRequest.Post(url, ToJson(parameters), "application/json");
                    break;
                case NetworkCallType.POST_METHOD_USING_FORMDATA:
                    WWWForm form = new WWWForm();
                    foreach (KeyValuePojo parameter in parameters)
                    {
                        form.AddField(parameter.key, parameter.value ?? "");
                    }
                    request = UnityWebRequest.Post(url, form);
                    break;
                default:
                    string query = getEncodedParams(parameters);
                    if (url.Contains("?") && query.Length > 0)
                    {
                        query = "&" + query.Substring(1);
                    }
                    request = UnityWebRequest.Get(url + query);
                    break;
            }
            LoggerUtils.Log(type + " " + url, LogLevel.Verbose);
            using (request)
            {
                request.timeout = timeout;
                yield return request.SendWebRequest();

                if (request.result == UnityWebRequest.Result.ConnectionError)
                {
                    LoggerUtils.LogWarning("Request failed: " + url + " : " + request.error);
                    onComplete?.Invoke(false, request.error, null);
                }
                else
                {
                    string body = request.downloadHandler.text;
                    LoggerUtils.Log("Response " + url + " : " + body, LogLevel.Verbose);
                    onComplete?.Invoke(true, request.error, body);
                }
            }
        }

        /// <summary>
        /// "?key=value&amp;..." with both sides URL-encoded; empty without parameters.
        /// </summary>
        public string getEncodedParams(List<KeyValuePojo> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return "";
            }
            StringBuilder query = new StringBuilder();
            foreach (KeyValuePojo parameter in parameters)
            {
                query.Append(query.Length == 0 ? "?" : "&");
                query.Append(Uri.EscapeDataString(parameter.key ?? "")).Append('=').Append(Uri.EscapeDataString(parameter.value ?? ""));
            }
            return query.ToString();
        }

        static string ToJson(List<KeyValuePojo> parameters)
        {
            SimpleJSON.JSONNode json = new SimpleJSON.JSONObject();
            foreach (KeyValuePojo parameter in parameters)
            {
                json.Add(parameter.key, parameter.value);
            }
            return json.ToString();
        }
    }
}
