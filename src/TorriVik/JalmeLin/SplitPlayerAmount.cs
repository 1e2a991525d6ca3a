/*
 * Fills one player's row of the split window from the values passed in: it keeps the id, writes
 * the name, points, drops left and share as text, and sets the status. Any label left unassigned
 * is skipped. SetStatus also works alone, changing only the status.
 */
using System.Globalization;
using TMPro;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// One player's row in the pool-rummy split window: name, points, drops left, share of the
    /// prize and whether the player has accepted.
    /// </summary>
    public class SplitPlayerAmount : MonoBehaviour
    {
        public string playerID;
        public TextMeshProUGUI playerNameTxt;
        public TextMeshProUGUI pointsTxt;
        public TextMeshProUGUI dropsLeftTxt;
        public TextMeshProUGUI amountTxt;
        public TextMeshProUGUI statusTxt;

        public void SetPlayerDetails(string id, string playerName, int points, int dropsLeft, float splitAmount, string status)
        {
            playerID = id;
            if (playerNameTxt != null)
                playerNameTxt.text = playerName;
            if (pointsTxt != null)
                pointsTxt.text = points.ToString();
            if (dropsLeftTxt != null)
                dropsLeftTxt.text = dropsLeft.ToString();
            if (amountTxt != null)
                amountTxt.text = splitAmount.ToString("0.##", CultureInfo.InvariantCulture);
            SetStatus(status);
        }

        public void SetStatus(string status)
        {
            if (statusTxt != null)
                statusTxt.text = status;
        }
    }
}
