/*
 * Shows the player's email, mobile number and date of birth, and lets the player set a birth date
 * through a native date picker. On enable it disables the date button if a birth date is already
 * stored. It also subscribes to GameController's player-data event and refreshes the contact
 * fields. OnDOBBtnClicked subscribes OnSelectedAction, opens the picker and starts a coroutine
 * that polls once per second. The callback converts the pick into date, and the coroutine checks
 * it against an 18-year limit before storing it on the player data or showing an error alert.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Globalization;

namespace TorriVik.JalmeLin
{
    public class KYCInfoDisplayRMP9 : MonoBehaviour
    {
        [SerializeField] TMP_Text dob;
        [SerializeField] TMP_InputField email;
        [SerializeField] TMP_InputField mobileNumber;
        [SerializeField] Button Dob;

        /// <summary>
        /// date holds the latest converted pick and dateTemp the last accepted one; the coroutine
        /// acts only when they differ.
        /// </summary>
        string date;
        string dateTemp;

        private void Start()
        {
            // The null checks let the component sit on screens that lack these fields.
            if (email != null)
            {
                email.text = GameController.Instance.CurrentPlayerData.GetEmailID();
            }
            if (mobileNumber != null)
            {
                mobileNumber.text = GameController.Instance.CurrentPlayerData.GetMobileNumber();
            }
        }

        void OnEnable()
        {
            if (dob != null)
            {
                LoggerUtils.LogError(GameController.Instance.CurrentPlayerData.GetDateOfBirth());
                // A stored birth date disables the button; an empty one shows the placeholder and
                // enables the button.
                if (!String.IsNullOrEmpty(GameController.Instance.CurrentPlayerData.GetDateOfBirth()))
                {
                    dob.text = $"{GameController.Instance.CurrentPlayerData.GetDateOfBirth()}";
                    Dob.interactable = false;
                }
                else
                {
                    dob.text = "--/--/----";
                    Dob.interactable = true;
                }
            }
            // Subscribed on enable and removed on disable, so the handler is registered only while
            // the object is active; the direct call covers changes made while it was disabled.
            GameController.Instance.onPlayerDataChanged += UpdatePlayerData;
            UpdatePlayerData();
        }

        void OnDisable()
        {
            GameController.Instance.onPlayerDataChanged -= UpdatePlayerData;
        }

        /// <summary>
        /// Refreshes the shown contact details after the player data has changed.
        /// </summary>
        public void UpdatePlayerData()
        {
            RefreshData();
        }

        public void RefreshData()
        {
            if (email != null)
            {
                email.text = GameController.Instance.CurrentPlayerData.GetEmailID();
            }
            if (mobileNumber != null)
            {
                mobileNumber.text = GameController.Instance.CurrentPlayerData.GetMobileNumber();
            }
        }

        public void OnDOBBtnClicked()
        {
            MobileNativeManager.OnSelectedAction += OnSelectedAction;
            // The picker is seeded with today's date in MM/dd/yyyy form.
            MobileNativeManager.iOSDateTimePicker(DateTime.Now.ToString("MM/dd/yyyy"));
            // The coroutine polls date every second rather than reacting inside the callback.
            StartCoroutine(UpdateDate());
        }

        /// <summary>
        /// Stores the date picked in the native date picker.
        /// </summary>    
        void OnSelectedAction(string value)
        {
            LoggerUtils.Log(value + "___________", LogLevel.Verbose);
            // The pick is parsed with one of four month/day patterns; the coroutine parses the
            // result as dd/MM/yyyy, and ParseExact throws if the text is in any other form.
            date = CommonFunctions.Instance.ChangeDateFormat(value, new string[4] { "MM/d/yyyy", "MM/dd/yyyy", "M/d/yyyy", "M/dd/yyyy" });
            LoggerUtils.Log(date + "___________", LogLevel.Verbose);
            // Unsubscribes after the first pick, so each button press handles one selection.
            MobileNativeManager.OnSelectedAction -= OnSelectedAction;
        }

        IEnumerator UpdateDate()
        {
            while (true)
            {
                if (date != dateTemp)
                {
                    // 18 years counted as 365 * 18 = 6570 days. Example: a birth date 6000 days
                    // ago fails, and one 7000 days ago passes.
                    int days = 365 * 18;
                    LoggerUtils.Log(((DateTime.Now - DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture)).TotalDays > days) + "_____________________", LogLevel.Verbose);
                    if ((DateTime.Now - DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture)).TotalDays > days)
                    {
                        dateTemp = date;
                        dob.text = date;
                        GameController.Instance.CurrentPlayerData.SetDateofBirth(dateTemp);
                        StopCoroutine("UpdateDate");
                        Dob.interactable = false;
                    }
                    else
                    {
                        // Restoring date to the last accepted value makes the two equal again, so
                        // the alert does not repeat on the next tick.
                        date = dateTemp;
                        GameController.Instance.alertWindow.ShowMessage("Please enter a valid date \n You must be 18 or above to play this game", "Error", "#FFFFFF", 0);
                        StopCoroutine("UpdateDate");
                        Dob.interactable = true;
                    }
                }
                LoggerUtils.Log("data : " + date, LogLevel.Verbose);
                yield return new WaitForSeconds(1);
            }
        }
    }
}
