/*
 * Copies the table's short info from a GameData onto the HUD in one call. SetData pairs each of
 * the eight strings with its text field, and SetText skips any field left unassigned.
 */
using TMPro;
using UnityEngine;

namespace TorriVik.JalmeLin
{
    /// <summary>
    /// The table's short info on the HUD: amount, mode, maximum win and round, each as a label and
    /// a value.
    /// </summary>
    public class GameShortDetails : MonoBehaviour
    {
        public TextMeshProUGUI GameAmountTxt;
        public TextMeshProUGUI GameAmountVal;
        public TextMeshProUGUI GameModeTxt;
        public TextMeshProUGUI GameModeVal;
        public TextMeshProUGUI GameWinTxt;
        public TextMeshProUGUI GameWinVal;
        public TextMeshProUGUI GameRoundTxt;
        public TextMeshProUGUI GameRoundVal;

        /// <summary>
        /// data must not be null, since its fields are read directly. Every call rewrites all eight
        /// assigned texts, so the HUD then shows exactly what data holds.
        /// </summary>
        public void SetData(GameData data)
        {
            SetText(GameAmountTxt, data.gameAmountTxt);
            SetText(GameAmountVal, data.gameAmountVal);
            SetText(GameModeTxt, data.gameModeTxt);
            SetText(GameModeVal, data.gameModeVal);
            SetText(GameWinTxt, data.gameWinTxt);
            SetText(GameWinVal, data.gameWinVal);
            SetText(GameRoundTxt, data.gameRoundTxt);
            SetText(GameRoundVal, data.gameRoundVal);
        }

        private static void SetText(TextMeshProUGUI label, string value)
        {
            // Without this check, one unassigned label would throw and leave the texts after it
            // unset.
            if (label != null)
                label.text = value;
        }
    }
}
