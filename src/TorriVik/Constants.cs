namespace TorriVik
{
    public static class Constants
    {
        /// <summary>
        /// An e-mail address: a local part, "@", and a domain with a dot and a 2+ letter ending.
        /// </summary>
        public const string EmailGmailRegexValidation = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";

        /// <summary>
        /// The error codes PlayFabManager's own checks report before a request is sent (see
        /// RegisterWithCredentails): 99000 e-mail empty, 99001 e-mail invalid, 99003 password
        /// empty, 99004 password length, 99005 user name length, 99006 user name empty, 99007
        /// mobile number missing, 99008 mobile number not 10 digits.
        /// </summary>
        public enum PlayFabError
        {
            EmailEmpty = 99000,
            EmailInvalid = 99001,
            PasswordEmpty = 99003,
            PasswordInvalidLength = 99004,
            UserNameInvalidLength = 99005,
            UserNameEmpty = 99006,
            PhoneNumberInvalid = 99007,
            MobileNumberInvalid = 99008
        }
    }
}
