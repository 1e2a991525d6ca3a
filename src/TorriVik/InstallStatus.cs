namespace TorriVik
{
    /// <summary>
    /// The install states Android's in-app update reports, with Android's numbers, as
    /// MobileNativeManager.OnUpdateInstallState passes them on.
    /// </summary>
    public enum InstallStatus
    {
        UNKNOWN = 0,
        PENDING = 1,
        DOWNLOADING = 2,
        INSTALLING = 3,
        INSTALLED = 4,
        FAILED = 5,
        CANCELED = 6,
        DOWNLOADED = 11
    }

    /// <summary>
    /// Android's in-app update error codes; MobileNativeManager.OnUpdateError passes them as int.
    /// </summary>
    public enum InstallErrorCode
    {
        NO_ERROR = 0,
        ERROR_UNKNOWN = -2,
        ERROR_API_NOT_AVAILABLE = -3,
        ERROR_INVALID_REQUEST = -4,
        ERROR_INSTALL_UNAVAILABLE = -5,
        ERROR_INSTALL_NOT_ALLOWED = -6,
        ERROR_DOWNLOAD_NOT_PRESENT = -7,
        ERROR_INSTALL_IN_PROGRESS = -8,
        ERROR_PLAY_STORE_NOT_FOUND = -9,
        ERROR_APP_NOT_OWNED = -10,
        ERROR_INTERNAL_ERROR = -100
    }
}
