using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class GoogleLVLCheck : MonoBehaviour
{
    public class LicenseInfo
    {
        public GoogleLVLCheck.LicenseStatus status = LicenseStatus.Unknown;
        public bool duringOfflineGracePeriod = false;
        public string licensingURL = null;
        public string error = null;
        public GoogleLVLCheck.ResponseCode responseCode = ResponseCode.NoValidResponse;
    }

    public enum ResponseCode
    {
        /// <summary>
        /// In case of error, no response was delivered from the android code
        /// </summary>
        NoValidResponse = -1,
        LICENSED = 0,
        NOT_LICENSED = 1,
        LICENSED_OLD_KEY = 2,
        ERROR_NOT_MARKET_MANAGED = 3,
        ERROR_SERVER_FAILURE = 4,
        ERROR_OVER_QUOTA = 5,

        ERROR_CONTACTING_SERVER = 0x101,
        ERROR_INVALID_PACKAGE_NAME = 0x102,
        ERROR_NON_MATCHING_UID = 0x103
    }

    public enum LicenseStatus
    {
        Unknown = 0,
        FailedToObtainLicense = 1,
        Invalid = 2,
        Valid = 3
    }

    [Tooltip("You must specify GoogleLVL_classes_jar here")]
    public TextAsset javaClasses = null;
    private string m_PublicKey_Modulus_Base64 = "<Set to output from SimpleParseASN1>";
    private string m_PublicKey_Exponent_Base64 = "< .. and here >";

    private bool _isInitialized;

    /// <summary>
    /// Enter GoogleLVL's public key here. That's what you obtained for your app at the GoogleStore.
    /// This key is later on used to accept the license check response from Google's servers.
    /// </summary>
    [Tooltip("Public License Key from Google Play Console (Base64 coded RSA key)")]
    public string publicLicenseKey = "<Insert LVL public key here>";

    public bool useDebugResponseCodeOnDevice;

    /// <summary>
    /// Disables / Enables the automatic license check at app start
    /// </summary>
    public bool checkForLicenseAtStart = true;

    /// <summary>
    /// Whether to quit the app when no valid license was found.
    /// </summary>
    public bool quitAppIfNoLicenseWasFound = true;

    /// <summary>
    /// Determines, whether to open the purchase url when the license is invalid.
    /// </summary>
    public bool openPurchaseURLIfLicenseInvalid = true;

    /// <summary>
    /// Set to true, if you want to show the user a message box, informing them that their grace period is over.
    /// </summary>
    public bool showOfflineGracePeriodEndedDialog = true;
    /// <summary>
    /// Set to true, if you want to show the user a message box when no license was found.
    /// </summary>
    public bool showNoLicenseFoundDialog = true;

    /// <summary>
    /// Headers of the message boxes
    /// </summary>
    public string licenseWindowTitle = "License Verification";

    /// <summary>
    /// The text that should is shown to the user, when the grace period is over.
    /// </summary>
    public string offlineGracePeriodEndedText = "Your offline grace period has ended. You must go online to verify your license to start this app.";

    /// <summary>
    /// The text that is shown to the user when no valid license was found.
    /// </summary>
    public string noLicenseFoundText = "You do not have a license to run this app.";

    /// <summary>
    /// Apps are allowed to be offline a certain period. Set this to be set in hours.
    /// </summary>
    [Tooltip("If user is offline and license can not be validated allow access within grace period (in hours)")]
    public float offlineGracePeriodHours = 168; // For 1 week

    public LicenseStatus licenseStatusInEditor = LicenseStatus.Valid;

    public ResponseCode debugResponseCodeOnDevice = ResponseCode.NOT_LICENSED;

    private const string LastValidLicenseKey = "GoogleLVL.LastValidLicense";

    public LicenseInfo licenseInfo { get; private set; }

    private void Start()
    {
        if (checkForLicenseAtStart)
        {
            CheckLicense();
        }
    }

    /// <summary>
    /// Asks the licensing server, or takes the debug response code; then an invalid licence, or
    /// one not obtained outside the offline grace period, takes the paths the settings choose: the
    /// dialog, the purchase page, quitting. A debug response exercises these paths; only the
    /// server grants a licence or its offline grace.
    /// </summary>
    public void CheckLicense()
    {
        var info = new LicenseInfo();
        bool fromServer = !useDebugResponseCodeOnDevice;
        info.responseCode = fromServer ? (ResponseCode)GoogleLicensing.LicenseChecker.CheckAccess(publicLicenseKey) : debugResponseCodeOnDevice;
        switch (info.responseCode)
        {
            case ResponseCode.LICENSED:
            case ResponseCode.LICENSED_OLD_KEY:
                info.status = fromServer ? LicenseStatus.Valid : LicenseStatus.Invalid;
                break;
            case ResponseCode.NOT_LICENSED:
                info.status = LicenseStatus.Invalid;
                break;
            default:
                info.status = LicenseStatus.FailedToObtainLicense;
                info.error = info.responseCode.ToString();
                // Only a server that could not be reached, or gave no valid answer, leaves the
                // offline grace; the other errors say that the app is not the one sold.
                bool offline = info.responseCode == ResponseCode.ERROR_CONTACTING_SERVER || info.responseCode == ResponseCode.ERROR_SERVER_FAILURE
                               || info.responseCode == ResponseCode.ERROR_OVER_QUOTA || info.responseCode == ResponseCode.NoValidResponse;
                info.duringOfflineGracePeriod = fromServer && offline && IsWithinOfflineGracePeriod();
                break;
        }
        if (info.status == LicenseStatus.Valid)
        {
            PlayerPrefs.SetString(LastValidLicenseKey, DateTime.UtcNow.ToString("o"));
        }
        licenseInfo = info;
        Debug.Log("[GoogleLVLCheck] " + info.status + " (" + info.responseCode + ")");

        if (info.status == LicenseStatus.Invalid)
        {
            if (showNoLicenseFoundDialog) GoogleLicensing.LicenseChecker.ShowDialog(licenseWindowTitle, noLicenseFoundText);
            if (openPurchaseURLIfLicenseInvalid) Application.OpenURL(info.licensingURL ?? URLLabel.GetShopURL_FullVersion());
            if (quitAppIfNoLicenseWasFound) Application.Quit();
        }
        else if (info.status == LicenseStatus.FailedToObtainLicense && !info.duringOfflineGracePeriod)
        {
            if (showOfflineGracePeriodEndedDialog) GoogleLicensing.LicenseChecker.ShowDialog(licenseWindowTitle, offlineGracePeriodEndedText);
            if (quitAppIfNoLicenseWasFound) Application.Quit();
        }
    }

    /// <summary>
    /// Within the grace period after the last licence the server granted; one dated in the future
    /// is not.
    /// </summary>
    private bool IsWithinOfflineGracePeriod()
    {
        DateTime lastValid;
        if (!DateTime.TryParse(PlayerPrefs.GetString(LastValidLicenseKey, ""), null, System.Globalization.DateTimeStyles.RoundtripKind, out lastValid)) return false;
        double hours = (DateTime.UtcNow - lastValid).TotalHours;
        return hours >= 0 && hours <= offlineGracePeriodHours;
    }
}
