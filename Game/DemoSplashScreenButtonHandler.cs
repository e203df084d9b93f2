/*
 * Two-page demo splash screen. On enable the second page's branch is disabled, and "WeiterButton"
 * swaps the first page out for the second. The buy and later buttons both leave the screen, and
 * the buy button first logs a Flurry event and opens the full-version shop URL. Leaving returns to
 * the start menu when that was the previous scene, and goes to the world map otherwise.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/GUI/DemoSplashScreenButtonHandler")]
public class DemoSplashScreenButtonHandler : ButtonHandler
{
    public Transform screen1;
    public Transform screen2;
	
    protected override IEnumerable AwakeEx() 
    {
        yield return base.AwakeEx();

        ReferenceChecker.Check(this.gameObject, screen1);
        ReferenceChecker.Check(this.gameObject, screen2);
    }
	
    protected override void OnEnableEx()
    {
        base.OnEnableEx();

        // Only screen2 is touched on enable, so screen1 keeps whatever enabled state it already
        // has.
        Widget.SetEnabledBranchAll(screen2, false);
    }
	
    public override void OnButtonPressed(Button button)
    {
        switch(button.name)
        {
            case "WeiterButton":
            {
                Widget.SetEnabledBranchAll(screen1, false);
                Widget.SetEnabledBranchAll(screen2, true);
            }
            break;

            case "KaufenButton":
            {
                Flurry.LogEvent("BuyFullversion");
                Application.OpenURL(URLLabel.GetShopURL_FullVersion());
                // The splash is left right after the shop page is opened, so returning to the app
                // does not land on it again.
                LoadNextScene();
            }
            break;

            case "SpäterButton":
            {
                LoadNextScene();
            }
            break;

            default:
            {
                Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
            }
            break;
        }
    }
	
    static void LoadNextScene()
    {
        // The previous scene is compared by its name. Any scene other than "StartMenu" leads to
        // the world map.
        if(ScreenController.Instance.previousScene == "StartMenu")
            ScreenController.Instance.GoToStartMenu();
        else
            ScreenController.Instance.GoToWorldMap();
    }
	
    public override void OnButtonEntered(Button button){}
    public override void OnButtonExited (Button button){}
}
