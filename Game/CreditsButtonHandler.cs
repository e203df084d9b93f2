/*
 * Handles the credits screen's buttons by the pressed button's name. The back button returns to
 * the start menu through the menu loading screen, and the URL button opens URLLabel's address.
 * Other names log an error, and hover events are ignored.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/CreditsButtonHandler")]
public class CreditsButtonHandler : ButtonHandler
{
    public override void OnButtonPressed(Button button)
    {
        switch(button.name)
        {
            case "BackButton":
                ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
                break;
            case "URLButton":
                Application.OpenURL(URLLabel.GetURL());
                break;
            default:
                Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
                break;
        }
    }

    public override void OnButtonEntered(Button button) { }
    public override void OnButtonExited (Button button) { }
}
