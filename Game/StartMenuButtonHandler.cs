/*
 * Dispatches start menu presses by the button's name. Scene changes go through ScreenController's
 * MenuLoadingScreen; the restore button asks the in-app store to restore transactions; and each
 * cross-promo button opens the URL set for it on the component.
 */
using UnityEngine;

/// <summary>
/// The start menu: to the world map, the credits, the exit confirmation and the cross-promotion
/// pages, and the store's restoring of purchases.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/StartMenuButtonHandler")]
public class StartMenuButtonHandler : ButtonHandler
{
    public string medievalCrossPromoUrl;
    public string playgroundCrossPromoUrl;
    public string stuntsCrossPromoUrl;

    public override void OnButtonPressed(Button button)
    {
        // Button names must match these strings exactly; a renamed button falls to the default
        // branch and is only logged.
        switch (button.name)
        {
            case "PlayButton":
                ScreenController.Instance.GoToWorldMap();
                break;
            case "CreditsButton":
                ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "Credits");
                break;
            case "ExitButton":
                ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "ExitConfirmation");
                break;
            case "RestorePurchasesButton":
                TordeRel.InAppStore.InAppStore.RestoreTransactions();
                break;
            case "CrossPromoButton1":
                // Each URL is opened exactly as set on the component, with no checks here.
                Application.OpenURL(medievalCrossPromoUrl);
                break;
            case "CrossPromoButton2":
                Application.OpenURL(playgroundCrossPromoUrl);
                break;
            case "CrossPromoButton3":
                Application.OpenURL(stuntsCrossPromoUrl);
                break;
            default:
                // The log message carries both this handler's name and the button's name, to show
                // which scene object is not wired.
                Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
                break;
        }
    }

    /// <summary>
    /// Hover enter and exit events are ignored.
    /// </summary>
    public override void OnButtonEntered(Button button) { }
    public override void OnButtonExited (Button button) { }
}
