using UnityEngine;

/// <summary>
/// The unlock-code system: its product settings on the application object, the start menu's
/// hidden button that opens the service-code screen, and that screen with its way back.
/// </summary>
public static partial class Scenes
{
    public const string ServiceCode = "ServiceCode";

    private static void BuildUnlockCodeSettings(GameObject application)
    {
        var settings = application.AddComponent<SetAppIDForUnlockCodeSystem>();
        settings.productLine = "Program";
        settings.appId_FULL = 1;
        settings.appId_FREE = 2;
    }

    private static void BuildUnlockCodeButton(GameObject menu)
    {
        var opener = Child(menu, "UnlockCode");
        SetSerialized(opener.AddComponent<OpenUnlockCodeGuiButtonHandler>(), "sceneName", ServiceCode);
        Child(opener, "UnlockCodeButton").AddComponent<OpenUnlockCodeGuiButton>();
        // The service-code screen: no code can be checked here, and its BackButton leads back.
        Host.RegisterScene(ServiceCode, () => Label(Menu<TordeRel.UnlockCode.ServiceCodeButtonHandler>(ServiceCode, "BackButton"), "Text", "LC_ServiceCode_Unavailable"));
    }
}
