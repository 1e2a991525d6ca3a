/*
 * Plain data holder for a player's profile, wallet balances and account flags. Its accessor
 * methods map general-purpose names onto specific fields, so callers never read those fields
 * directly.
 */
using UnityEngine;

public class PlayerDetails
{
    #region aldenia PlayeModal
    public string id;
    public string name;
    public string email;
    public string mobile;
    public string password;
    public string salt;
    public string gender;
    public string DOB;
    public string referedBy;
    public string InitialDepositKey;
    public string referalCode;
    public string accessToken;
    public int welcomeSeen;
    public string welcomeCouponUsed;
    public string lastLogin;
    public string facebookId;
    public string googleId;
    public int botPlayer;
    public string botStatus;
    public string expertiseLevel;
    public string playToken;
    public string otp;
    public string speakLanguage;
    public	string profilePictureUrl;
    public int status;
    public string botCanPlay;
    public int offerNotification;
    public string referalBonousDetails;
    public int active;
    public int walletId;
    public double funChip;
    public double playInFunChip;
    public double realChipDeposit;
    public double playInRealChip;
    public double realChipWithdraw;
    public double holdRealChipWithdraw;
    public double totalCashBalance;
    public double totalBonus;
    /// <summary>
    /// Holds a loaded picture next to the URL in profilePictureUrl; nothing in this class fills it.
    /// </summary>
    public Sprite userPic;
    #endregion
    /// <summary>
    /// Returns the funChip balance, so anything asking for this value gets the fun-chip amount.
    /// </summary>
    public double GetSilverVal()
    {
        return funChip;
    }
    /// <summary>
    /// Reads id; the accessor's name does not change which field is returned.
    /// </summary>
    public string GetPlayfabID()
    {
        return id;
    }
    public string GetNickName()
    {
        return name;
    }
    public string GetAvatarUrl()
    {
        return profilePictureUrl;
    }

    /// <summary>
    /// Returns 0 every time, whatever the profile fields hold.
    /// </summary>
    public int GetAvatarIndex()
    {
        return 0;
    }

}
