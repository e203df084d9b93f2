/*
 * Handles the exit confirmation dialog's buttons by name. Yes quits through
 * TordeRelApplication.Quit, no loads the start menu via the menu loading screen, and any other
 * name logs an error.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/ExitConfirmationButtonHandler")]
public class ExitConfirmationButtonHandler : ButtonHandler
{
    public override void OnButtonPressed(Button button)
    {
        switch(button.name)
        {
            case "YesButton":
                TordeRelApplication.Quit();
                break;
            case "NoButton":
                ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
                break;
            default:
                Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
                break;
        }
    }

    public override void OnButtonEntered(Button button) { }
    public override void OnButtonExited (Button button) { }
}
