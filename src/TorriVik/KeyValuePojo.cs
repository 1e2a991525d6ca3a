using System;

namespace TorriVik
{
    /// <summary>
    /// One request parameter, a key and its value, for WebApiManager.GetNetWorkCall.
    /// </summary>
    [Serializable]
    public class KeyValuePojo
    {
        public string key;
        public string value;

        public KeyValuePojo(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
