/*
 * Handles the service-code screen's button presses by matching the pressed button's GameObject
 * name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TordeRel.UnlockCode
{
    /// <summary>
    /// The service-code screen's buttons: BackButton goes back to the scene it was opened from.
    /// </summary>
    [AddComponentMenu("TordeRel/UnlockCode/ServiceCodeButtonHandler")]
    public class ServiceCodeButtonHandler : ButtonHandler
    {
        public override void OnButtonPressed(Button button)
        {
            // Matching is by name, so a renamed button falls to the default case and only logs an
            // error.
            switch (button.name)
            {
                case "BackButton":
                    // Loads whatever ServiceCodeHandling.sceneToLoadOnExit holds at the moment of
                    // the press.
                    SceneManager.LoadScene(ServiceCodeHandling.sceneToLoadOnExit);
                    break;
                default:
                    Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
                    break;
            }
        }

        public override void OnButtonEntered(Button button) { }
        public override void OnButtonExited (Button button) { }
    }
}
