/*
 * Tests the licence check and the unlock-code scene in the test host, where the licence servers
 * refuse and no service code is accepted. LicenceCheck adds a GoogleLVLCheck and sets its debug
 * response. The flags it leaves on decide whether a check runs by itself, opens the purchase page
 * and quits, which the tests read from Host.Log and Host.IsQuitting.
 */
using TordeRel.UnlockCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The licence checks, whose servers always refuse, and the unlock-code system, which accepts no
/// code.
/// </summary>
public class LicenceTests : WorldTest
{
    /// <summary>
    /// With debugResponse false the code is stored but the check goes to the server, as the first
    /// test shows by getting Invalid despite LICENSED.
    /// </summary>
    private static GoogleLVLCheck LicenceCheck(bool debugResponse, GoogleLVLCheck.ResponseCode code)
    {
        var check = new GameObject("License").AddComponent<GoogleLVLCheck>();
        check.useDebugResponseCodeOnDevice = debugResponse;
        check.debugResponseCodeOnDevice = code;
        return check;
    }

    [Fact]
    public void TheLicenceCheckAtStartIsRefusedShowsItsDialogOpensThePurchasePageAndQuits()
    {
        Launcher.Start();
        Host.Frames(30);
        var check = LicenceCheck(false, GoogleLVLCheck.ResponseCode.LICENSED);
        // The check runs by itself within one frame of being added to the started game.
        Host.Frame();

        Assert.Equal(GoogleLVLCheck.LicenseStatus.Invalid, check.licenseInfo.status);
        Assert.Contains("[License Verification] You do not have a license to run this app.", Host.Log);
        Assert.Contains("Application.OpenURL: " + Scenes.ShopURL, Host.Log);
        Assert.True(Host.IsQuitting);
    }

    [Fact]
    public void ADebugResponseNeverLicensesAndAnUnreachableServerEndsTheOfflineGrace()
    {
        var licensed = LicenceCheck(true, GoogleLVLCheck.ResponseCode.LICENSED);
        // Checking at start, quitting and the purchase page are turned off so that only the status
        // of this explicit check is seen.
        licensed.checkForLicenseAtStart = false;
        licensed.quitAppIfNoLicenseWasFound = false;
        licensed.openPurchaseURLIfLicenseInvalid = false;
        licensed.CheckLicense();
        Assert.Equal(GoogleLVLCheck.LicenseStatus.Invalid, licensed.licenseInfo.status);
        Assert.False(Host.IsQuitting);

        var offline = LicenceCheck(true, GoogleLVLCheck.ResponseCode.ERROR_CONTACTING_SERVER);
        Host.Frame();
        Assert.Equal(GoogleLVLCheck.LicenseStatus.FailedToObtainLicense, offline.licenseInfo.status);
        Assert.False(offline.licenseInfo.duringOfflineGracePeriod);
        Assert.Contains("[License Verification] " + offline.offlineGracePeriodEndedText, Host.Log);
        Assert.True(Host.IsQuitting);
    }

    [Fact]
    public void OnlyAServerNotReachedLeavesTheOfflineGraceAndOnlyAfterALicenceInThePast()
    {
        var check = LicenceCheck(false, GoogleLVLCheck.ResponseCode.LICENSED);
        check.checkForLicenseAtStart = false;
        check.quitAppIfNoLicenseWasFound = false;
        // A last valid licence an hour ago with the server unreachable keeps the check in its
        // offline grace.
        PlayerPrefs.SetString("GoogleLVL.LastValidLicense", System.DateTime.UtcNow.AddHours(-1).ToString("o"));
        GoogleLicensing.LicenseChecker.Failure = (int)GoogleLVLCheck.ResponseCode.ERROR_CONTACTING_SERVER;
        check.CheckLicense();
        Assert.True(check.licenseInfo.duringOfflineGracePeriod);

        // Any other failure, here ERROR_NOT_MARKET_MANAGED, leaves the grace even with the same
        // recent licence.
        GoogleLicensing.LicenseChecker.Failure = (int)GoogleLVLCheck.ResponseCode.ERROR_NOT_MARKET_MANAGED;
        check.CheckLicense();
        Assert.False(check.licenseInfo.duringOfflineGracePeriod);

        // A last valid licence dated in the future does not count, so an unreachable server no
        // longer grants grace.
        PlayerPrefs.SetString("GoogleLVL.LastValidLicense", System.DateTime.UtcNow.AddHours(1).ToString("o"));
        GoogleLicensing.LicenseChecker.Failure = (int)GoogleLVLCheck.ResponseCode.ERROR_CONTACTING_SERVER;
        check.CheckLicense();
        Assert.False(check.licenseInfo.duringOfflineGracePeriod);
        Assert.Equal(GoogleLVLCheck.LicenseStatus.FailedToObtainLicense, check.licenseInfo.status);
    }

    [Fact]
    public void FivePressesInTimeOpenTheServiceCodeSceneAndFourOrAGapDoNot()
    {
        Launcher.Start();
        Host.Frames(30);
        // Four presses, then a 360-frame gap, then one press: the gap starts the count anew, so
        // the scene stays; four more presses then make five in time.
        for (int i = 0; i < 4; i++) LevelTest.Run("press UnlockCodeButton");
        Host.Frames(6 * 60);
        LevelTest.Run("press UnlockCodeButton");
        Host.Frames(5);
        Assert.Equal(Scenes.StartMenu, SceneManager.GetActiveScene().name);

        for (int i = 0; i < 4; i++) LevelTest.Run("press UnlockCodeButton");
        Host.Frames(5);
        Assert.Equal(Scenes.ServiceCode, SceneManager.GetActiveScene().name);
        Assert.Equal(Scenes.StartMenu, ServiceCodeHandling.sceneToLoadOnExit);
        Assert.Equal(1, ServiceCodeHandling.appID);
        Assert.Equal("No service code can be checked here.", GameObject.Find("Text").GetComponent<tk2dTextMesh>().text);
        LevelTest.Run("press BackButton");
        Host.Frame();
        Assert.Equal(Scenes.StartMenu, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AVersionNumberIsReadFromItsDigitsOrRefused()
    {
        SetAppIDForUnlockCodeSystem.SetVersionNumber("v1.2 beta");
        // Only the digits count: 'v1.2 beta' gives major 1 and minor 2, a lone number has minor 0,
        // and text without digits throws FormatException.
        Assert.Equal((1, 2), (ServiceCodeHandling.appVersionMajor, ServiceCodeHandling.appVersionMinor));
        SetAppIDForUnlockCodeSystem.SetVersionNumber("2");
        Assert.Equal((2, 0), (ServiceCodeHandling.appVersionMajor, ServiceCodeHandling.appVersionMinor));
        Assert.Throws<System.FormatException>(() => SetAppIDForUnlockCodeSystem.SetVersionNumber("beta"));
    }
}
