using System;

namespace TorriVik
{
    /// <summary>
    /// What the register form sends to PlayFabManager.RegisterWithCredentails.
    /// </summary>
    [Serializable]
    public class RegisterDetailsRequest
    {
        public string userName;
        public string emailId;
        public string passWord;
        public string rePassWord;
        public string mobileNo;
        public string referralCode;
        public bool termsToggle;
        public bool ageLimitToggle;
    }
}
