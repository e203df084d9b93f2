/*
 * Toolbar handler for the bridge editing screen. It maps each button name onto the Ingame
 * component at the root of this hierarchy: build material, simulate, save, load, undo, back, and
 * grid size. It also opens two dialogs. The clear-bridge dialog is created under this toolbar and
 * given a reference to this handler. The free build mode menu is created under Ingame's transform
 * and handed the colliders it must switch back on. Most branches hide the foldouts, and the
 * material, save, load and back buttons do so after their own action.
 */
using System.Collections.Generic;
using TordeRel;
using UnityEngine;

public class EditMapButtonHandler : ButtonHandler
{
    /// <summary>
    /// Taken from transform.root in Start, so the root of this hierarchy must carry an Ingame
    /// component.
    /// </summary>
    Ingame ingame;
    /// <summary>
    /// First ConstructionPlane found in the scene, used only by the grid button.
    /// </summary>
    ConstructionPlane constructionPlane;
    public Transform clearBridgeMenuPrefab;
    public Transform freeBuildModeMenuPrefab;
    /// <summary>
    /// Filled when the free build mode menu opens, then handed to that menu, which re-enables the
    /// colliders and drops its reference.
    /// </summary>
    List<BoxCollider> disabledColls;
    List<GameObject> disabledGameObjects;
    
    void Start () 
    {
        ingame = transform.root.GetComponent<Ingame>();
        constructionPlane = FindObjectOfType(typeof(ConstructionPlane)) as ConstructionPlane;
    }
    
    /// <summary>
    /// The menu takes the input while it is open: the level's Ingame and this toolbar's colliders
    /// are off until the menu frees them.
    /// </summary>
    void OpenFreeBuildModeMenu()
    {
        // The menu sits under Ingame's transform, not under this toolbar.
        Transform menu = Instantiate(freeBuildModeMenuPrefab, ingame.transform);
        menu.name = "FreeBuildModeMenu";
        // With includeInactive false, only colliders on active GameObjects under this toolbar are
        // collected and switched off.
        disabledColls = new List<BoxCollider>(GetComponentsInChildren<BoxCollider>(false));
        disabledColls.ForEach(c => c.enabled = false);
        // A disabled Ingame gets no Unity update callbacks until the menu's FreeIngameInputLocks
        // enables it again.
        ingame.enabled = false;
        var handler = menu.GetComponent<FreeBuildModeButtonHandler>();
        // The menu looks up Ingame on this transform to re-enable it when it closes.
        handler.Gui = ingame.transform;
        handler.disabledColliders = disabledColls;
    }

    public override void OnButtonPressed(Button button)
    {
        switch(button.name)
        {
            case "ResetButton": 
                ingame.HideFoldouts();
                // Without a prefab, the reset button only logs an error and the bridge is left as
                // it is.
                if (clearBridgeMenuPrefab != null)
                {
                    Transform dialog = Instantiate(clearBridgeMenuPrefab);
                    dialog.SetParent(transform);
                    dialog.localPosition = new Vector3(0, 0, 5);
                    // Gives the dialog a reference back to this handler.
                    dialog.GetComponent<ClearBridgeMenuButtonHandler>().editMapButtonHandler = this;
                    dialog.name = "ClearBridgeMenu";
                }
                else
                {
                    Debug.LogError("Please set the ClearBridgeMenu Prefab in the EditMapButtonHandler");
                }
                break;

            case "SimulateButton":
                ingame.HideFoldouts();
                ingame.SetSimulateState();
                break;

            case "WoodButton":
                ingame.SetCurrentBuildType(BridgeLinkType.Wood);
                ingame.HideFoldouts();
                break;

            case "SteelButton":
                ingame.SetCurrentBuildType(BridgeLinkType.Steel);
                ingame.HideFoldouts();
                break;

            case "CableButton":
                ingame.SetCurrentBuildType(BridgeLinkType.Cable);
                ingame.HideFoldouts();
                break;

            case "ConcreteButton":
                ingame.SetCurrentBuildType(BridgeLinkType.Concrete);
                ingame.HideFoldouts();
                break;     

            case "SaveButton":
                FlurryHelper.LogButtonPressed("SaveBridge");
                ingame.SetSaveState();
                ingame.HideFoldouts();                            
                break;

            case "LoadButton":
                FlurryHelper.LogButtonPressed("LoadBridge");
                ingame.SetLoadState();
                ingame.HideFoldouts();                                          
                break;
            case "BackButton":
                ingame.ReturnToRegionScreen(); 
                ingame.HideFoldouts();                                            
                break;

            case "InAppStoreMenuButton":
                ingame.HideFoldouts();
                OpenFreeBuildModeMenu();
                break;

            case "UndoButton":
                ingame.UndoLastConstructionStep();
                break;

            case "GridButton":
                FlurryHelper.LogButtonPressed("ChangeGrid");
                {
                    // The grid flips between 4x4 and 8x8. Any current grid other than 4x4 switches
                    // to 4x4.
                    if(constructionPlane.GetCurrentGrid() == ConstructionPlane.Grid.Grid4x4)
                    {
                        constructionPlane.SetGrid(ConstructionPlane.Grid.Grid8x8);
                    }
                    else
                    {
                        constructionPlane.SetGrid(ConstructionPlane.Grid.Grid4x4);
                    } 
                }   
                // Set on every press, whichever grid results.
                SingletonInitializationBehaviour<PlayerProfile>.instance.HasPressedFineGridButton = true;            
                break;
                                      
            default:
                Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
                break;
        }
    }

    public override void OnButtonEntered(Button button) {}
    public override void OnButtonExited (Button button) {}
}
