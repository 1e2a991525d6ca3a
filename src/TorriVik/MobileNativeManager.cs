using System;
using System.Collections;
using UnityEngine;

namespace TorriVik
{
    /// <summary>
    /// The bridge to the phone's own features: in-app update, permissions and settings, image and
    /// date pickers. Answers come back through the static events, a frame or more later. The
    /// phone here is a stand-in: each request is logged and answered as the phone would answer
    /// it — the update downloads, the picker hands over a small blank image, the date picker the
    /// date in PickedDate.
    /// </summary>
    public class MobileNativeManager : SingletonMonoBehaviour<MobileNativeManager>
    {
        public static event Action<bool> OnUpdateAvailable;
        public static event Action<int> OnUpdateVersionCode;
        public static event Action<int> OnUpdateStalenessDays;
        public static event Action<InstallStatus> OnUpdateInstallState;
        public static event Action<long, long> OnUpdateDownloading;
        public static event Action<int, string> OnUpdateError;
        public static event Action<byte[], int, int> OnImagePicked;
        public static event Action<int, string> OnImagePickedError;
        public static event Action<string> OnSelectedAction;

        /// <summary>
        /// The date the stand-in date picker answers with (an adult's birth date by default); the
        /// user sets it as the date picked.
        /// </summary>
        public static DateTime PickedDate { get; set; } = new DateTime(1990, 5, 15);

        /// <summary>
        /// Size of the update package the stand-in download reports, in bytes.
        /// </summary>
        public static long UpdateSize = 4 * 1024 * 1024;

        #region Update
        /// <summary>
        /// Asks the store whether a newer version exists: the version code, the days it has been
        /// out, then whether it is available (it is: the backend asked for the update).
        /// </summary>
        public void CheckForUpdate(UpdateType type, UpdateMode mode)
        {
            LoggerUtils.Log("Native: check for update " + type + " from " + mode, LogLevel.Normal);
            StartCoroutine(AnswerUpdateCheck());
        }

        IEnumerator AnswerUpdateCheck()
        {
            yield return null;
            OnUpdateVersionCode?.Invoke(2);
            OnUpdateStalenessDays?.Invoke(0);
            OnUpdateAvailable?.Invoke(true);
        }

        /// <summary>
        /// Starts downloading the available update: DOWNLOADING, progress, DOWNLOADED.
        /// </summary>
        public void StartUpdate()
        {
            LoggerUtils.Log("Native: start update download", LogLevel.Normal);
            StartCoroutine(DownloadUpdate());
        }

        IEnumerator DownloadUpdate()
        {
            yield return null;
            OnUpdateInstallState?.Invoke(InstallStatus.DOWNLOADING);
            for (int step = 1; step <= 4; step++)
            {
                yield return new WaitForSeconds(0.5f);
                OnUpdateDownloading?.Invoke(UpdateSize * step / 4, UpdateSize);
            }
            OnUpdateInstallState?.Invoke(InstallStatus.DOWNLOADED);
        }

        /// <summary>
        /// Installs the downloaded update; the phone then restarts the app.
        /// </summary>
        public void CompleteUpdate()
        {
            LoggerUtils.Log("Native: install update, the app restarts", LogLevel.Normal);
            StartCoroutine(InstallUpdate());
        }

        IEnumerator InstallUpdate()
        {
            yield return null;
            OnUpdateInstallState?.Invoke(InstallStatus.INSTALLING);
            yield return new WaitForSeconds(0.5f);
            OnUpdateInstallState?.Invoke(InstallStatus.INSTALLED);
            Application.Quit();
        }
        #endregion

        #region Permissions and settings
        /// <summary>
        /// True when the user has refused the permission before, so the app should explain why it
        /// needs it.
        /// </summary>
        public bool CheckPermissionRationale(string permission)
        {
            bool refused = UserDeviceInfo.LocationDenied && permission.Contains("LOCATION");
            LoggerUtils.Log("Native: permission rationale " + permission + " : " + refused, LogLevel.Verbose);
            return refused;
        }

        public void OpenSettingScreen()
        {
            LoggerUtils.Log("Native: open the app's settings screen", LogLevel.Normal);
        }

        public void EnableLocation()
        {
            LoggerUtils.Log("Native: ask the user to turn location on", LogLevel.Normal);
        }
        #endregion

        #region Pickers
        /// <summary>
        /// Lets the user take or choose a picture; OnImagePicked gets its PNG bytes and size.
        /// </summary>
        public void PickImage(ImagePickerType pickerType)
        {
            LoggerUtils.Log("Native: pick image from " + pickerType, LogLevel.Normal);
            StartCoroutine(AnswerImage());
        }

        IEnumerator AnswerImage()
        {
            yield return null;
            Texture2D picture = new Texture2D(1, 1);
            OnImagePicked?.Invoke(picture.EncodeToPNG(), picture.width, picture.height);
        }

        /// <summary>
        /// Opens the date picker at defaultDate (MM/dd/yyyy); OnSelectedAction gets the picked
        /// date in the same form.
        /// </summary>
        public static void iOSDateTimePicker(string defaultDate)
        {
            LoggerUtils.Log("Native: date picker opened at " + defaultDate, LogLevel.Normal);
            Instance.StartCoroutine(AnswerDate());
        }

        static IEnumerator AnswerDate()
        {
            yield return null;
            OnSelectedAction?.Invoke(PickedDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
