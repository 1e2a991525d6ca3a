using System;
using System.Collections;
using UnityEngine;

namespace TorriVik
{
    /// <summary>
    /// The device's id and location, which login, registration and the account check need. The
    /// device here is a stand-in: it grants the location and reports a fixed place, unless
    /// LocationDenied is set (environment variable GAME_LOCATION_DENIED=1, or by a test or host),
    /// in which case the user has refused the permission.
    /// </summary>
    public class UserDeviceInfo : SingletonMonoBehaviour<UserDeviceInfo>
    {
        public static bool LocationDenied = Environment.GetEnvironmentVariable("GAME_LOCATION_DENIED") == "1";

        public LocationStatusEnum LocationStatus = LocationStatusEnum.UNKNOWN;

        /// <summary>
        /// The fetched location as JSON (a LocationData), empty until one is fetched.
        /// </summary>
        public string DeviceLocationJson = "";

        public string DeviceUniqueIdentifier
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        /// <summary>
        /// Asks the device for its location; LocationStatus is set when onDone runs, a frame later.
        /// </summary>
        public void FetchLocation(Action onDone)
        {
            StartCoroutine(Fetch(onDone));
        }

        IEnumerator Fetch(Action onDone)
        {
            yield return null;
            if (LocationDenied)
            {
                LoggerUtils.Log("Location permission refused on this device", LogLevel.Normal);
                LocationStatus = LocationStatusEnum.USER_NOT_AUTHORIZED;
            }
            else
            {
                LocationData location = new LocationData
                {
                    status = "success",
                    country = "India",
                    countryCode = "IN",
                    region = "MH",
                    regionName = "Maharashtra",
                    city = "Mumbai",
                    zip = "400001",
                    lat = "19.0760",
                    lon = "72.8777",
                    timezone = "Asia/Kolkata",
                    isp = "",
                    org = "",
                    query = ""
                };
                DeviceLocationJson = JsonUtility.ToJson(location);
                LocationStatus = LocationStatusEnum.FETCHED;
                LoggerUtils.Log("Location fetched: " + location.city, LogLevel.Verbose);
            }
            onDone?.Invoke();
        }
    }
}
