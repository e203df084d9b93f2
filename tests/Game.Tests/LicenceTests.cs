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
    public void ThePremiumGameSdkDoesNotAllowTheGame()
    {
        var sdk = new GameObject("PremiumGameSDK").AddComponent<PremiumGameSDK>();
        var state = PremiumGameSDK.LicenseState.Unknown;
        sdk.LicenseStateChanged = (s, code) => state = s;
        sdk.CheckLicense();
        Assert.Equal(PremiumGameSDK.LicenseState.NotAllowed, state);
    }

    [Fact]
    public void FivePressesInTimeOpenTheServiceCodeSceneAndFourOrAGapDoNot()
    {
        Launcher.Start();
        Host.Frames(30);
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
    }

    [Fact]
    public void AVersionNumberIsReadFromItsDigitsOrRefused()
    {
        SetAppIDForUnlockCodeSystem.SetVersionNumber("v1.2 beta");
        Assert.Equal((1, 2), (ServiceCodeHandling.appVersionMajor, ServiceCodeHandling.appVersionMinor));
        SetAppIDForUnlockCodeSystem.SetVersionNumber("2");
        Assert.Equal((2, 0), (ServiceCodeHandling.appVersionMajor, ServiceCodeHandling.appVersionMinor));
        Assert.Throws<System.FormatException>(() => SetAppIDForUnlockCodeSystem.SetVersionNumber("beta"));
    }
}
