/*
 * Editor-created asset that keeps build settings in a serializable BuildInfo and builds server
 * command strings and API endpoint URLs from them by string concatenation. Each command getter
 * joins buildInfo.awsBasePath with && to a php artisan command:executeServerScript call that names
 * one script, and ends in spaces. Each URL getter appends a fixed api/ path to buildInfo.baseUrl.
 * SetData, run from the inspector context menu, overwrites buildInfo with fixed values and loads
 * the icons.
 */
using TorriVik;
using System;
using UnityEngine;
using NaughtyAttributes;

[CreateAssetMenu(fileName = "VariantInfo", menuName = "CustomObjects/VariantInforRummy", order = 0)]
public class ScriptableClass : ScriptableObject
{
    public BuildInfo buildInfo;
    public CommonStrings commonString;

    /// <summary>
    /// For example, with awsBasePath "cd /srv" the result is "cd /srv &amp;&amp; sudo php artisan
    /// command:executeServerScript AddAmountToOpponent  ". Because of &amp;&amp;, the script part
    /// runs only if the first command succeeds.
    /// </summary>
    public string AddAmountToOpponentECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript AddAmountToOpponent  ";
    }

    public string AddWinningAmountToOpponentECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript  AddWinAmountFromOpponent  ";
    }

    public string SubractAmountFromOpponentECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript  SubtractAmountFromOpponent  ";
    }
    
    public string UpdateStaticesECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript  UpdateStaticsECS  ";
    }

    public string MatchLogECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript  MatchLogs  ";
    }
    public string MatchCreateECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript  MatchCreate  ";
    }

    public string MatchPlayersECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript  MatchPlayer  ";
    }

    public string GetBotECSCommand()
    {
        return buildInfo.awsBasePath + " && sudo php artisan command:executeServerScript  GetABOT  ";
    }

    public string GetBaseURl()
    {
        return this.buildInfo.baseUrl;
    }

    /// <summary>
    /// No separator is inserted, so baseUrl must end with '/'. Otherwise "host" plus "api/" becomes
    /// "hostapi/".
    /// </summary>
    public string GetBaseAPI_URL()
    {
        return this.buildInfo.baseUrl + "api/";
    }

    public string GetGenerate_OTP_URL()
    {
        return this.buildInfo.baseUrl + "api/generateOtp";
    }

    public string GetValidate_OTP_URL()
    {
        return this.buildInfo.baseUrl + "api/validateOtp";
    }

    public string GetFile_Upload_URL()
    {
        return this.buildInfo.baseUrl + "api/fileUpload";
    }

    public string GetValidate_Mobile_URL()
    {
        return this.buildInfo.baseUrl + "api/generateOTP";
    }
    /// <summary>
    /// Replaces every listed buildInfo value each time it runs and leaves splash fields untouched.
    /// </summary>
    [ContextMenu("SetData")]
    public void SetData()
    {
        buildInfo.baseUrl = "https://api.tablegame.example/";
        
        buildInfo.PFAB_EmailTemplateKey = "YOUR_EMAIL_TEMPLATE_KEY";
        buildInfo.PFAB_TitleId = "YOUR_TITLE_ID";
        buildInfo.PFAB_SecretKey = "YOUR_SECRET_KEY";

        // Every command getter depends on StaticStrings.Path through this field.
        buildInfo.awsBasePath = StaticStrings.Path;
        
        buildInfo.appName = "Table Game 13";
        buildInfo.appId = "com.example.tablegame";
        buildInfo.appSceneName = "";
        
        // Resources.Load returns null when no asset of that name exists in a Resources folder. The
        // as cast also gives null for a non-texture asset, which leaves the icon empty.
        buildInfo.appIcon = Resources.Load("AldeNia_icon") as Texture2D;
        buildInfo.appRoundedIcon = Resources.Load("AldeNia_icon_circle") as Texture2D;
    }
}

/// <summary>
/// Serializable so Unity stores it inside the asset and shows it in the inspector, grouped by its
/// Header attributes.
/// </summary>
[Serializable]
public class BuildInfo
{
    [Header("Play Fab")]
    public string PFAB_TitleId;
    public string PFAB_SecretKey;
    public string PFAB_EmailTemplateKey;
    [Header("Build SetUp")]
    public string appName;
    public string appId;
    public string appSceneName;
    [Header("AWS Commands")]
    public string awsBasePath;
    [Header("Base URL")]
    public string baseUrl;
    [Header("Icons")]
    [ShowAssetPreview(64, 64)] public Texture2D appIcon;
    [ShowAssetPreview(64, 64)] public Texture2D appRoundedIcon;
    [Header("Splash Screen")]
    [ShowAssetPreview(64, 64)] public Sprite[] splashlogos;
    [ShowAssetPreview(64, 64)] public Sprite backGround;
    /// <summary>
    /// Range limits the inspector slider to values from 0 to 1.
    /// </summary>
    [Range(0f, 1f)] public float bgOpacity;
    public bool blurBG = true;
}
