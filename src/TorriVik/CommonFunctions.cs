using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TorriVik.JalmeLin;

namespace TorriVik
{
    /// <summary>
    /// Helpers shared by the panels: amount and name formatting, avatars, the card art, the
    /// saved settings and logins (PlayerPrefs), and the last room the player entered.
    /// </summary>
    public class CommonFunctions : SingletonMonoBehaviour<CommonFunctions>
    {
        // PlayerPrefs keys. LoginHandler reads the saved credentials under these names too.
        const string LoginTypeKey = "LoginType";
        const string SavedUserNameKey = "SavedUserName";
        const string SavedPasswordKey = "SavedPassword";
        const string SavedMobileNoKey = "SavedMobileNo";
        const string SoundPrefKey = "SoundPref";
        const string VibrationPrefKey = "VibrationPref";
        const string VolumePrefKey = "VolumePref";
        // The join path (PlayerManager) writes the room it entered under this key.
        const string LastEnteredRoomKey = "LastEnteredRoom";
        const string LastEnteredGameModeKey = "LastEnteredGameMode";
        const string LastEnteredGameTableKey = "LastEnteredGameTable";
        const string LastEnteredGameTypeKey = "LastEnteredGameType";
        const string LastEnteredGameAmountTypeKey = "LastEnteredGameAmountType";
        const string LastEnteredBootAmountKey = "LastEnteredBootAmount";
        const string LastEnteredGamePotAmountKey = "LastEnteredGamePotAmount";
        const string LastEnteredGameNameKey = "LastEnteredGameName";

        public EnumConstant.LudoGames currentGame = EnumConstant.LudoGames.RUMMY000;
        public PlayingCardDesign currentPlayingCards = PlayingCardDesign.CreateDefault();

        /// <summary>
        /// The last screenshot taken by testScreenShot, as base64 PNG.
        /// </summary>
        public string screenBase64;

        static readonly System.Random random = new System.Random();

        #region Formatting
        /// <summary>
        /// Short amounts in the Indian way: 1.5K, 2.25L (lakh), 1Cr (crore). Below a thousand the
        /// whole amount shows, with up to two decimals when showDecimal is set. Figures are cut,
        /// never rounded up, so a balance never shows more than there is.
        /// </summary>
        public string GetAmountAbreviation(double amount, bool showDecimal = false)
        {
            double abs = Math.Abs(amount);
            if (abs >= 10000000d)
                return Cut(amount / 10000000d, 2) + "Cr";
            if (abs >= 100000d)
                return Cut(amount / 100000d, 2) + "L";
            if (abs >= 1000d)
                return Cut(amount / 1000d, 2) + "K";
            return Cut(amount, showDecimal ? 2 : 0);
        }

        static string Cut(double value, int decimals)
        {
            double scale = Math.Pow(10, decimals);
            return (Math.Truncate(Math.Round(value * scale, 4)) / scale).ToString("0.##", CultureInfo.InvariantCulture);   // rounded first: amounts that passed through a float (the commission) land a hair under
        }

        /// <summary>
        /// A name longer than maxLength is cut to maxLength characters and marked with "..".
        /// </summary>
        public string GetTruncatedPlayerName(string playerName, int maxLength)
        {
            if (string.IsNullOrEmpty(playerName))
                return "";
            return playerName.Length > maxLength ? playerName.Substring(0, maxLength) + ".." : playerName;
        }

        /// <summary>
        /// Seconds of game time; the cooldowns and countdowns compare two of these.
        /// </summary>
        public double GetTime()
        {
            return Time.realtimeSinceStartup;
        }

        /// <summary>
        /// from up to min, to from max on, blended in between (the turn timer's green to red).
        /// </summary>
        public Color ReMapColor(float min, float max, Color from, Color to, float value)
        {
            float t = Mathf.Clamp(Mathf.InverseLerp(min, max, value), 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        /// <summary>
        /// Reads a date in one of the given formats and gives it as dd/MM/yyyy, the form the date
        /// of birth is kept in; text that matches none comes back unchanged.
        /// </summary>
        public string ChangeDateFormat(string date, string[] formats)
        {
            DateTime parsed;
            if (DateTime.TryParseExact(date, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                return parsed.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            return date;
        }

        public string GenRandomAlphaNum(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            char[] result = new char[length];
            lock (random)
            {
                for (int i = 0; i < length; i++)
                    result[i] = chars[random.Next(chars.Length)];
            }
            return new string(result);
        }

        public char SetToUpper(char c)
        {
            return char.ToUpper(c);
        }
        #endregion

        #region Avatars, movement, screenshot
        /// <summary>
        /// The avatar picture: url holds the avatar index as text; anything else falls back to
        /// avatarIndex.
        /// </summary>
        public Sprite GetProfilePicture(int avatarIndex, string url)
        {
            Sprite[] pictures = GameController.Instance != null ? GameController.Instance.avatharPicture : null;
            if (pictures == null || pictures.Length == 0)
                return null;
            int index;
            if (!int.TryParse(url, out index))
                index = avatarIndex;
            if (index < 0 || index >= pictures.Length)
                index = 0;
            return pictures[index];
        }

        /// <summary>
        /// Slides a panel from one anchored position to another over duration seconds.
        /// </summary>
        public void Transform_Object(Vector2 from, Vector2 to, Transform target, float duration = 0.5f)
        {
            StartCoroutine(MoveObject(from, to, target, duration));
        }

        IEnumerator MoveObject(Vector2 from, Vector2 to, Transform target, float duration)
        {
            RectTransform rect = target as RectTransform;
            float elapsed = 0f;
            while (target != null)
            {
                float t = duration > 0f ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
                Vector2 position = Vector2.Lerp(from, to, t);
                if (rect != null)
                    rect.anchoredPosition = position;
                else
                    target.localPosition = new Vector3(position.x, position.y, target.localPosition.z);
                if (t >= 1f)
                    yield break;
                yield return null;
                elapsed += Time.deltaTime;
            }
        }

        /// <summary>
        /// Takes a picture of the screen at the end of the frame into screenBase64, then calls
        /// onDone.
        /// </summary>
        public void testScreenShot(Action onDone)
        {
            StartCoroutine(TakeScreenShot(onDone));
        }

        IEnumerator TakeScreenShot(Action onDone)
        {
            yield return new WaitForEndOfFrame();
            Texture2D screen = new Texture2D(Screen.width, Screen.height);
            screenBase64 = Convert.ToBase64String(screen.EncodeToPNG());
            onDone?.Invoke();
        }
        #endregion

        #region Settings
        public OnOffOption GetSavedSoundPref()
        {
            return (OnOffOption)PlayerPrefs.GetInt(SoundPrefKey, (int)OnOffOption.ON);
        }

        public void SetSoundPref(OnOffOption option)
        {
            PlayerPrefs.SetInt(SoundPrefKey, (int)option);
        }

        public OnOffOption GetSavedVibrationPref()
        {
            return (OnOffOption)PlayerPrefs.GetInt(VibrationPrefKey, (int)OnOffOption.ON);
        }

        public void SetVibrationPref(OnOffOption option)
        {
            PlayerPrefs.SetInt(VibrationPrefKey, (int)option);
        }

        public float GetVolumeValue()
        {
            return PlayerPrefs.GetFloat(VolumePrefKey, 1f);
        }

        public void SetVolumePref(float volume)
        {
            PlayerPrefs.SetFloat(VolumePrefKey, volume);
        }

        /// <summary>
        /// Back to the default sound, vibration and volume (another player logged in on this
        /// device). The saved login stays.
        /// </summary>
        public void ClearSavedSettings()
        {
            PlayerPrefs.DeleteKey(SoundPrefKey);
            PlayerPrefs.DeleteKey(VibrationPrefKey);
            PlayerPrefs.DeleteKey(VolumePrefKey);
            ClearLastEnteredRoom();
        }
        #endregion

        #region Saved login
        public LoginType GetSavedLoginType()
        {
            return (LoginType)PlayerPrefs.GetInt(LoginTypeKey, (int)LoginType.None);
        }

        /// <summary>
        /// Remembers an email login for the automatic login of the next start.
        /// </summary>
        public void SaveCredentailLogin(string email, string password)
        {
            PlayerPrefs.SetInt(LoginTypeKey, (int)LoginType.EmailId);
            PlayerPrefs.SetString(SavedUserNameKey, email);
            PlayerPrefs.SetString(SavedPasswordKey, password);
            PlayerPrefs.Save();
        }

        public bool GetSavedCredentailLogin(out string email, out string password)
        {
            email = PlayerPrefs.GetString(SavedUserNameKey, "");
            password = PlayerPrefs.GetString(SavedPasswordKey, "");
            return !string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password);
        }

        /// <summary>
        /// Remembers a mobile login; the next start logs in with the number alone.
        /// </summary>
        public void SaveMobileLogin(string mobileNo)
        {
            PlayerPrefs.SetInt(LoginTypeKey, (int)LoginType.MobileNo);
            PlayerPrefs.SetString(SavedMobileNoKey, mobileNo);
            PlayerPrefs.Save();
        }

        public bool GetSavedMobileLogin(out string mobileNo)
        {
            mobileNo = PlayerPrefs.GetString(SavedMobileNoKey, "");
            return !string.IsNullOrEmpty(mobileNo);
        }
        #endregion

        #region Last entered room
        public int GetLastEnteredGameMode() { return PlayerPrefs.GetInt(LastEnteredGameModeKey, 0); }
        public int GetLastEnteredGameTable() { return PlayerPrefs.GetInt(LastEnteredGameTableKey, 0); }
        public int GetLastEnteredGameType() { return PlayerPrefs.GetInt(LastEnteredGameTypeKey, 0); }
        public int GetLastEnteredGameAmountType() { return PlayerPrefs.GetInt(LastEnteredGameAmountTypeKey, 0); }
        public int GetLastEnteredBootAmount() { return PlayerPrefs.GetInt(LastEnteredBootAmountKey, 0); }
        public int GetLastEnteredGamePotAmount() { return PlayerPrefs.GetInt(LastEnteredGamePotAmountKey, 0); }
        public string GetLastEnteredGameName() { return PlayerPrefs.GetString(LastEnteredGameNameKey, ""); }

        /// <summary>
        /// The room the player last entered, as GameController.Reconnect also reads it.
        /// </summary>
        public string GetLastEnteredLobby() { return PlayerPrefs.GetString(LastEnteredRoomKey, ""); }

        public void ClearLastEnteredRoom()
        {
            PlayerPrefs.DeleteKey(LastEnteredRoomKey);
            PlayerPrefs.DeleteKey(LastEnteredGameModeKey);
            PlayerPrefs.DeleteKey(LastEnteredGameTableKey);
            PlayerPrefs.DeleteKey(LastEnteredGameTypeKey);
            PlayerPrefs.DeleteKey(LastEnteredGameAmountTypeKey);
            PlayerPrefs.DeleteKey(LastEnteredBootAmountKey);
            PlayerPrefs.DeleteKey(LastEnteredGamePotAmountKey);
            PlayerPrefs.DeleteKey(LastEnteredGameNameKey);
        }
        #endregion
    }

    /// <summary>
    /// The card art in use: back, empty face and joker images, a suit picture per suit and a
    /// picture per face rank (J, Q, K; 2 to 10 and the ace show only their text), built from
    /// SplitDesignSuit and SplitDesignRank. The pictures are blank placeholders here.
    /// </summary>
    [Serializable]
    public class PlayingCardDesign
    {
        public Sprite cardBackImage;
        public Sprite cardEmptyImage;
        public Sprite cardJokerImage;
        public SplitDesignSuit[] suitDesigns;
        public SplitDesignRank[] rankDesigns;

        static readonly string[] rankTexts = { "", "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

        public static PlayingCardDesign CreateDefault()
        {
            PlayingCardDesign design = new PlayingCardDesign();
            design.cardBackImage = BlankSprite();
            design.cardEmptyImage = BlankSprite();
            design.cardJokerImage = BlankSprite();
            CardSuit[] suits = { CardSuit.Clubs, CardSuit.Diamonds, CardSuit.Hearts, CardSuit.Spade, CardSuit.Joker };
            design.suitDesigns = new SplitDesignSuit[suits.Length];
            for (int i = 0; i < suits.Length; i++)
            {
                design.suitDesigns[i].cardSuit = suits[i];
                design.suitDesigns[i].cardImage = BlankSprite();
                design.suitDesigns[i].cardColor = SuitColor(suits[i]);
            }
            CardRankDesignEnum[] faces = { CardRankDesignEnum.JACK, CardRankDesignEnum.QUEEN, CardRankDesignEnum.KINGS };
            design.rankDesigns = new SplitDesignRank[faces.Length];
            for (int i = 0; i < faces.Length; i++)
            {
                design.rankDesigns[i].cardRankDesign = faces[i];
                design.rankDesigns[i].cardImage = BlankSprite();
            }
            return design;
        }

        static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        }

        static Color SuitColor(CardSuit suit)
        {
            return suit == CardSuit.Hearts || suit == CardSuit.Diamonds ? Color.red : Color.black;
        }

        public Sprite GetCardSuitSplitDesign(CardSuit suit)
        {
            foreach (SplitDesignSuit design in suitDesigns)
            {
                if (design.cardSuit == suit)
                    return design.cardImage;
            }
            return null;
        }

        /// <summary>
        /// Null for a rank without its own picture.
        /// </summary>
        public Sprite GetCardRankSplitDesign(int rank)
        {
            foreach (SplitDesignRank design in rankDesigns)
            {
                if ((int)design.cardRankDesign == rank)
                    return design.cardImage;
            }
            return null;
        }

        public string GetCardRankCustomText(int rank)
        {
            return GetCardRanktext(rank);
        }

        /// <summary>
        /// "A", "2" … "10", "J", "Q", "K"; the joker (14) reads "Joker".
        /// </summary>
        public string GetCardRanktext(int rank)
        {
            if (rank == (int)CardRankDesignEnum.JOKER)
                return "Joker";
            return rank > 0 && rank < rankTexts.Length ? rankTexts[rank] : "";
        }

        public Color GetCardSuitColor(CardSuit suit)
        {
            foreach (SplitDesignSuit design in suitDesigns)
            {
                if (design.cardSuit == suit)
                    return design.cardColor;
            }
            return SuitColor(suit);
        }

        public Color GetCardRankColor(CardSuit suit)
        {
            return SuitColor(suit);
        }
    }
}
