/*
 * Handles a confirmation dialog. "Yes" resets the edit through Ingame and destroys the dialog, and
 * "No" only destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearBridgeMenuButtonHandler : ButtonHandler
{
    public EditMapButtonHandler editMapButtonHandler;

    #region ButtonHandler implementation

    public override void OnButtonPressed(Button button)
    {
        // Buttons are matched by GameObject name, so renaming either one makes its clicks do
        // nothing.
        switch (button.name)
        {
            case "Yes":
                Ingame.instance.ResetEdit();
                Destroy(gameObject);
                break;
            case "No":
                Destroy(gameObject);
                break;
        }
    }

    public override void OnButtonEntered(Button button)
    {
        // Do nothing
    }

    public override void OnButtonExited(Button button)
    {
        // Do nothing
    }

    #endregion
}
