/*
 * Singleton that runs one build-tutorial step. When TutorialButtonHandler starts the custom action
 * "BuildTutorial", it shows the tutorial_build object found under Entities and waits for
 * BridgeController's LinkAdded event. The first added link unsubscribes the handler, confirms the
 * tutorial step and hides the object again; isInProgress is true in between.
 */
using UnityEngine;
using TordeRel;

public class BuildTutorial : SingletonMonoBehaviour<BuildTutorial> {
    public bool isInProgress { get; private set; }
    TutorialButtonHandler tutorialButtonHandler;


    GameObject buildTutorialFinger;


    protected override void Awake() {
		base.Awake();

        Transform entities = GameObject.Find("Entities").transform;
        Transform buildTutorialBackgroundGrey = entities.Find("tutorial_build");

        // Without the tutorial_build object, nothing is subscribed, so the tutorial never starts.
        if(buildTutorialBackgroundGrey == null) {
            return;
        }

        buildTutorialFinger = buildTutorialBackgroundGrey.gameObject;
        buildTutorialFinger.SetActive(false);

		tutorialButtonHandler = GetComponent<TutorialButtonHandler>();
        tutorialButtonHandler.CustomActionStarted += OnCustomActionStarted;
    }

    protected override void OnDestroy(){
        if (tutorialButtonHandler != null) {
            tutorialButtonHandler.CustomActionStarted -= OnCustomActionStarted;
        }

        // Only unsubscribes from LinkAdded while a BridgeController singleton still exists.
        if (BridgeController.DoesSingletonInstanceExist()) {
            BridgeController.instance.LinkAdded -= OnLinkAdded;
        }

		base.OnDestroy();
	}



    void OnCustomActionStarted(string actionId) {
        if (actionId != "BuildTutorial") {
            return;
        }

        isInProgress = true;

        BridgeController.instance.LinkAdded += OnLinkAdded;

        BridgeController.instance.RestoreMaterialSelection();
        buildTutorialFinger.gameObject.SetActive(true);
    }


    void OnLinkAdded() {
        if (BridgeController.DoesSingletonInstanceExist()) {
            // Unsubscribing here means only the first link added after the action counts.
            BridgeController.instance.LinkAdded -= OnLinkAdded;
        }

        isInProgress = false;
        tutorialButtonHandler.ConfirmTutorialStep();
        buildTutorialFinger.gameObject.SetActive(false);
    }
}
