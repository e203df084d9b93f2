/*
 * Passes a licence check to the PremiumGameLicensing library and reports each answer through one
 * callback. CheckLicense hands over the serialized app id, key and public key together with this
 * game object. Each OnLicense handler maps to one LicenseState and forwards an integer code parsed
 * from its string argument. Instance points at the last component that ran Awake or Initialize,
 * and Awake keeps the object alive across scene loads.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class PremiumGameSDK : MonoBehaviour {

    [SerializeField]
    string appId = "!!! ENTER VALID APP ID !!!";
    [SerializeField]
    string appKey = "!!! ENTER VALID APP KEY !!!";

    [SerializeField]
    string publicKey = "!!! ENTER VALID PUBLIC KEY !!!";

    public enum LicenseState {
        Unknown = 0,
        Allowed,
        NotAllowed,
        ApplicationError
    }

    public Action<LicenseState, int> LicenseStateChanged;

    static PremiumGameSDK instance;
    public static PremiumGameSDK Instance {
        get {
            return instance;
        }
        
    }

    public void Awake()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);
    }
    public void Initialize() {
		instance = this;
	}

    public void OnApplicationQuit() {

    }

    /// <summary>
    /// The SDK answers through one of the handlers below.
    /// </summary>
    public void CheckLicense() {
        PremiumGameLicensing.Licensing.CheckLicense(appId, appKey, publicKey, gameObject);
    }

    /// <summary>
    /// Returns 0 when the string is not an integer, so a failed parse looks like code 0 except for
    /// the logged error.
    /// </summary>
    private int GetErrorCodeFromString(string errorCode) {
        int iErrorCode = 0;
        if (!int.TryParse(errorCode, out iErrorCode))
        {
            Debug.LogError("Unable to parse error code: " + errorCode);
        }

        return iErrorCode;
    }

    public void OnLicenseAllowed(string errorCode)
    {
        // With no listener attached, nothing is raised and the code string is not parsed.
        if (LicenseStateChanged != null) {
            LicenseStateChanged(LicenseState.Allowed, GetErrorCodeFromString(errorCode));
        }
    }

    public void OnLicenseApplicationError(string errorCode)
    {
        if (LicenseStateChanged != null) {
            LicenseStateChanged(LicenseState.ApplicationError, GetErrorCodeFromString(errorCode));
        }
    }

    public void OnLicenseDontAllow(string errorCode)
    {
        if (LicenseStateChanged != null) {
            LicenseStateChanged(LicenseState.NotAllowed, GetErrorCodeFromString(errorCode));
        }
    }
}
