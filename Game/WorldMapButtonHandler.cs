/*
 * Runs the world-map screen: it decides which world buttons can be clicked, shows modal message
 * boxes for the tutorial, world intros and world completion, and routes button presses to scene
 * loads, world switches or the next message in a sequence. AwakeEx subscribes to the
 * WorldMapMover's WorldSet event and at once replays the mover's current world. Start then shows
 * completion messages from profile flags, caches which world buttons the build allows, and
 * refreshes their enabled state. Opening a box disables SpriteButton components and region
 * colliders through HierarchyTraverser. The OK button destroys the box, turns input back on and
 * advances at most one pending follow-up per press, using private flags and a step counter. A
 * static world field outlives this component, so a seasonal world's intro splash is skipped when
 * the previous OnWorldSet call already saw that world.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TordeRel;
using UnityEngine;

public class WorldMapButtonHandler : ButtonHandler {
    /// <summary>
    /// Raised by FireMoveButtonEvent after a successful world switch, and also after a Dlc1 press
    /// that opens the splash screen instead. Handlers receive this component as sender and
    /// EventArgs.Empty.
    /// </summary>
    internal event EventHandler MoveButtonPressed;
    public GameObject messageBoxPrefab;
    public GameObject finishedMessageBoxPrefab;


    /// <summary>
    /// Runs the base setup first, then checks the inspector references. Subscribing to WorldSet and
    /// then calling OnWorldSet directly with the mover's static world makes the current world's
    /// tutorial or intro box open here, even if the mover raises no event on load.
    /// </summary>
    protected override IEnumerable AwakeEx() {
        yield return base.AwakeEx();
        ReferenceChecker.Check(gameObject, globalScoreLabel);
        ReferenceChecker.Check(gameObject, messageBoxPrefab);
        ReferenceChecker.Check(gameObject, backButton);

        worldMapMover = GetComponent<WorldMapMover>();
        worldMapMover.WorldSet += OnWorldSet;
        // This runs before Start, so a box opened here already exists when Start creates
        // completion boxes, and each of those replaces the _messageBox reference.
        OnWorldSet(WorldMapMover.world);
    }

    /// <summary>
    /// Detaches from WorldSet so the mover stops calling into a destroyed handler. worldMapMover is
    /// only assigned in AwakeEx, so it can still be null here.
    /// </summary>
    protected override void OnDestroyEx() {
        base.OnDestroyEx();

        if (worldMapMover != null) {
            worldMapMover.WorldSet -= OnWorldSet;
        }
    }

    /// <summary>
    /// Order matters. CacheAllowedButtonEnablements fills the dictionary that UpdateWorldButtons
    /// indexes. Indexing a Dictionary with a missing key throws KeyNotFoundException, so these two
    /// calls must not be swapped.
    /// </summary>
    private void Start() {
        TordeRel.AdProvider.AdProvider.ShowPromotion(TordeRel.AdProvider.AdLocation.WorldMap);
        _SetGlobalScore();
        _HandleNotifications();
        CacheAllowedButtonEnablements();
        UpdateWorldButtons();
    }

    /// <summary>
    /// Computes which world buttons the build may ever enable. Demo or trial builds allow only the
    /// default world, and Dlc1 and Trains can also be switched off by their own application flags.
    /// Example: a full build with disableSlopeMania set gets true for every entry except the Dlc1
    /// button.
    /// </summary>
    private void CacheAllowedButtonEnablements() {
        var ourApp = TordeRelApplication.instance as BridgeConstructorApplication;
        bool fullMenuAllowed = !ourApp.isDemoOrTrialVersion;

        canButtonBeEnabled[defaultWorldMapButton] = true;
        canButtonBeEnabled[dlc1WorldMapButton] = fullMenuAllowed && !ourApp.disableSlopeMania;
        canButtonBeEnabled[dlc2TrainsWorldMapButton] = fullMenuAllowed && !ourApp.disableDlc2Trains;
        canButtonBeEnabled[winterworldMapButton] = fullMenuAllowed;
        canButtonBeEnabled[easterworldMapButton] = fullMenuAllowed;
        canButtonBeEnabled[halloweenworldMapButton] = fullMenuAllowed;
    }

    /// <summary>
    /// A world button is enabled only when the build allows it and it is not the world currently
    /// shown, so the active world's button is always disabled. Example: a demo on the Default world
    /// gets false for all six. Default is false because it is active, and the rest because they are
    /// not allowed.
    /// </summary>
    private void UpdateWorldButtons() {
        var currentlyActiveWorld = worldMapMover.GetWorld();

        defaultWorldMapButton.isEnabled = canButtonBeEnabled[defaultWorldMapButton] && currentlyActiveWorld != PersistentProfile.World.Default;
        dlc1WorldMapButton.isEnabled = canButtonBeEnabled[dlc1WorldMapButton] && currentlyActiveWorld != PersistentProfile.World.Dlc1;
        dlc2TrainsWorldMapButton.isEnabled = canButtonBeEnabled[dlc2TrainsWorldMapButton] && currentlyActiveWorld != PersistentProfile.World.Trains;
        winterworldMapButton.isEnabled = canButtonBeEnabled[winterworldMapButton] && currentlyActiveWorld != PersistentProfile.World.Winterworld;
        easterworldMapButton.isEnabled = canButtonBeEnabled[easterworldMapButton] && currentlyActiveWorld != PersistentProfile.World.Easterworld;
        halloweenworldMapButton.isEnabled = canButtonBeEnabled[halloweenworldMapButton] && currentlyActiveWorld != PersistentProfile.World.Halloweenworld;
    }

    /// <summary>
    /// Each check runs even if an earlier one opened a box, so several completion boxes can be
    /// created in one Start. This fixed order decides which box is created last.
    /// </summary>
    private void _HandleNotifications() {
        CheckDefaultWorldCompletedMessages();
        CheckDlc1WorldCompletedMessages();
        CheckDlc2TrainsCompletedMessages();
        CheckWinterworldCompletedMessages();
        CheckEasterworldCompletedMessages();
        CheckHalloweenworldCompletedMessages();
    }

    /// <summary>
    /// All three profile queries run before any test, so every flag is read on each call even when
    /// a higher-priority one wins. Priority is Juggernaut, then Truck, then the last-level finish,
    /// and only one message is shown. Setting isShowingDefaultWorldCompletedMessage makes the next
    /// OK press open the Dlc1 splash screen when Dlc1 is not acquired.
    /// </summary>
    private void CheckDefaultWorldCompletedMessages() {
        var defaultWorldCompletedWithJuggernaut = PlayerProfile.instance.IsDefaultWorldCompletedWithJuggernautAndReset();
        var defaultWorldCompletedWithTruck = PlayerProfile.instance.IsDefaultWorldCompletedWithTrucksAndReset();
        var lastLevelOfDefaultWorldFinished = PlayerProfile.instance.IsLastDefaultWorldLevelFinishedAndReset();

        if (defaultWorldCompletedWithJuggernaut) {
            isShowingDefaultWorldCompletedMessage = true;
            _ShowCompletedMessage("LC_Info_Game_Finished_Juggernaut");
        } else if (defaultWorldCompletedWithTruck) {
            isShowingDefaultWorldCompletedMessage = true;
            _ShowCompletedMessage("LC_Info_Game_Finished_Complete");
        } else if (lastLevelOfDefaultWorldFinished) {
            isShowingDefaultWorldCompletedMessage = true;
            _ShowCompletedMessage("LC_Info_Game_Finished");
        }
    }

    /// <summary>
    /// Same priority as the default world, but no follow-up flag is set, so OK simply closes the
    /// box.
    /// </summary>
    private void CheckDlc1WorldCompletedMessages() {
        var dlc1WorldCompletedWithJuggernaut = PlayerProfile.instance.IsDlc1WorldCompletedWithJuggernautAndReset();
        var dlc1WorldCompletedWithTruck = PlayerProfile.instance.IsDlc1WorldCompletedWithTrucksAndReset();
        var lastLevelOfDlc1WorldFinished = PlayerProfile.instance.IsLastDlc1WorldLevelFinishedAndReset();

        if (dlc1WorldCompletedWithJuggernaut) {
            _ShowCompletedMessage("LC_Info_SlopeMania_Finished_Juggernaut");
        } else if (dlc1WorldCompletedWithTruck) {
            _ShowCompletedMessage("LC_Info_SlopeMania_Finished_Truck");
        } else if (lastLevelOfDlc1WorldFinished) {
            _ShowCompletedMessage("LC_Info_SlopeMania_Finished_Car");
        }
    }

    /// <summary>
    /// Only the Truck and Car outcomes set the follow-up flag. A Juggernaut completion shows its
    /// message but leads to no recommendation box on OK.
    /// </summary>
    private void CheckWinterworldCompletedMessages() {
        var winterworldCompletedWithJuggernaut = PlayerProfile.instance.IsWinterworldCompletedWithJuggernautAndReset();
        var winterworldCompletedWithTruck = PlayerProfile.instance.IsWinterworldCompletedWithTrucksAndReset();
        var lastLevelOfWinterworldFinished = PlayerProfile.instance.IsLastWinterworldLevelFinishedAndReset();

        if (winterworldCompletedWithJuggernaut) {
            _ShowCompletedMessage("LC_Info_WW1_Finished_Juggernaut");
        } else if (winterworldCompletedWithTruck) {
            _ShowCompletedMessage("LC_Info_WW1_Finished_Truck");
            isShowingWinterworldCarOrTruckCompletionMessage = true;
        } else if (lastLevelOfWinterworldFinished) {
            _ShowCompletedMessage("LC_Info_WW1_Finished_Car");
            isShowingWinterworldCarOrTruckCompletionMessage = true;
        }
    }

    /// <summary>
    /// Follows the winter world pattern with the Easter profile queries and message IDs, including
    /// the rule that a Juggernaut result sets no follow-up flag.
    /// </summary>
    private void CheckEasterworldCompletedMessages()
    {
        var easterworldCompletedWithJuggernaut = PlayerProfile.instance.IsEasterworldCompletedWithJuggernautAndReset();
        var easterworldCompletedWithTruck = PlayerProfile.instance.IsEasterworldCompletedWithTrucksAndReset();
        var lastLevelOfEasterworldFinished = PlayerProfile.instance.IsLastEasterworldLevelFinishedAndReset();

        if (easterworldCompletedWithJuggernaut)
        {
            _ShowCompletedMessage("LC_Info_EW1_Finished_Juggernaut");
        }
        else if (easterworldCompletedWithTruck)
        {
            _ShowCompletedMessage("LC_Info_EW1_Finished_Truck");
            isShowingEasterworldCarOrTruckCompletionMessage = true;
        }
        else if (lastLevelOfEasterworldFinished)
        {
            _ShowCompletedMessage("LC_Info_EW1_Finished_Car");
            isShowingEasterworldCarOrTruckCompletionMessage = true;
        }
    }

    /// <summary>
    /// Uses the same Juggernaut, Truck, Car priority and, like Dlc1, leaves nothing for the OK
    /// button to follow up.
    /// </summary>
    private void CheckDlc2TrainsCompletedMessages() {
        var dlc2TrainsCompletedWithJuggernaut = PlayerProfile.instance.IsDlc2TrainsCompletedWithJuggernautAndReset();
        var dlc2TrainsCompletedWithTruck = PlayerProfile.instance.IsDlc2TrainsCompletedWithTrucksAndReset();
        var lastLevelOfDlc2TrainsWorldFinished = PlayerProfile.instance.IsLastDlc2TrainsLevelFinishedAndReset();

        if (dlc2TrainsCompletedWithJuggernaut) {
            _ShowCompletedMessage("LC_Info_Trains_Finished_Juggernaut");
        } else if (dlc2TrainsCompletedWithTruck) {
            _ShowCompletedMessage("LC_Info_Trains_Finished_Truck");
        } else if (lastLevelOfDlc2TrainsWorldFinished) {
            _ShowCompletedMessage("LC_Info_Trains_Finished_Car");
        }
    }

    /// <summary>
    /// Same pattern as the winter and Easter checks: only the Truck and Car outcomes set a
    /// follow-up flag.
    /// </summary>
    private void CheckHalloweenworldCompletedMessages() {
        var halloweenworldCompletedWithJuggernaut = PlayerProfile.instance.IsHalloweenworldCompletedWithJuggernautAndReset();
        var halloweenworldCompletedWithTruck = PlayerProfile.instance.IsHalloweenworldCompletedWithTrucksAndReset();
        var lastLevelOfHalloweenworldFinished = PlayerProfile.instance.IsLastHalloweenworldLevelFinishedAndReset();

        if (halloweenworldCompletedWithJuggernaut) {
            _ShowCompletedMessage("LC_Info_HW1_Finished_Juggernaut");
        } else if (halloweenworldCompletedWithTruck) {
            _ShowCompletedMessage("LC_Info_HW1_Finished_Truck");
            isShowingHalloweenworldCarOrTruckCompletionMessage = true;
        } else if (lastLevelOfHalloweenworldFinished) {
            _ShowCompletedMessage("LC_Info_HW1_Finished_Car");
            isShowingHalloweenworldCarOrTruckCompletionMessage = true;
        }
    }

    /// <summary>
    /// Reads the overall score from the profile and writes it as decimal text. Commit is called
    /// after changing the text so the label picks up the new value.
    /// </summary>
    private void _SetGlobalScore() {
        int score = PlayerProfile.instance.GetGlobalScore();
        globalScoreLabel.text = score.ToString();
        globalScoreLabel.Commit();
    }

    /// <summary>
    /// Unlike the other box methods, this returns early when a box is already open, so it never
    /// stacks over another message. It also marks the tutorial as showing, which lets the OK
    /// handler record IsOverviewTutorialPassed.
    /// </summary>
    private void _ShowTutorialMessage() {
        if (_messageBox != null) return;
        // Disables input under the box: SpriteButton components are switched off, and so are the
        // colliders of region objects.
        HierarchyTraverser.Traverse(gameObject, delegate(GameObject o) {
                                                    ComponentEnabler.SetEnabled<SpriteButton>(o, false);
                                                    SetRegionButtonEnabled(o, false);
                                                }
            );
        // The box is created at this object's position and parented to it, so it moves with the
        // handler's transform.
        _messageBox = Instantiate(messageBoxPrefab, transform.position, Quaternion.identity);
        _messageBox.transform.parent = transform;
        _messageBox.GetComponent<MessageBox>().text = Localizer.Text("LC_Info_Game_Start");
        _isShowingOverviewTutorial = true;
    }

    /// <summary>
    /// Opens a standard box with localized text and, unlike _ShowTutorialMessage, does not check
    /// for an open box. Callers set their own follow-up flag or step afterwards so the OK handler
    /// knows what comes next.
    /// </summary>
    private void _ShowMessage(string localizationId) {
        HierarchyTraverser.Traverse(gameObject, delegate(GameObject o) {
                                                    ComponentEnabler.SetEnabled<SpriteButton>(o, false);
                                                    SetRegionButtonEnabled(o, false);
                                                }
            );
        _messageBox = Instantiate(messageBoxPrefab, transform.position, Quaternion.identity);
        _messageBox.transform.parent = transform;
        _messageBox.GetComponent<MessageBox>().text = Localizer.Text(localizationId);
    }

    /// <summary>
    /// Same steps as _ShowMessage, but it uses finishedMessageBoxPrefab and plays the GameFinished
    /// sound.
    /// </summary>
    private void _ShowCompletedMessage(string localizationId) {
        HierarchyTraverser.Traverse(gameObject, delegate(GameObject o) {
                                                    ComponentEnabler.SetEnabled<SpriteButton>(o, false);
                                                    SetRegionButtonEnabled(o, false);
                                                }
            );
        _messageBox = Instantiate(finishedMessageBoxPrefab, transform.position, Quaternion.identity);
        _messageBox.transform.parent = transform;
        _messageBox.GetComponent<MessageBox>().text = Localizer.Text(localizationId);
        AudioController.Play("GameFinished");
    }

    /// <summary>
    /// The fixed buttons are matched by their GameObject name. World buttons fall through to the
    /// default case and are matched by reference, so renaming a world button changes nothing, but
    /// renaming one of the named buttons sends it to the error log.
    /// </summary>
    public override void OnButtonPressed(Button button) {
        switch (button.name) {
            case "BackButton":
                ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
                break;
            case "OKButton":
                // Closes the box _messageBox refers to and clears the field, so
                // _ShowTutorialMessage's open-box check finds none.
                Destroy(_messageBox);
                _messageBox = null;

                if (_isShowingOverviewTutorial) {
                    PlayerProfile.instance.IsOverviewTutorialPassed = true;
                    _isShowingOverviewTutorial = false;
                }

                // Input is restored before the follow-up chain below. A follow-up that calls
                // _ShowMessage disables it again at once.
                HierarchyTraverser.Traverse(gameObject, delegate(GameObject o) {
                                                            ComponentEnabler.SetEnabled<SpriteButton>(o, true);
                                                            SetRegionButtonEnabled(o, true);
                                                        }
                    );

                // Only one branch of this chain runs per OK press, so a multi-box sequence
                // advances one step each time. Branch order sets priority: if two flags are
                // pending, the earlier branch is handled now and the later flag stays set for a
                // later OK press.
                if (isShowingDefaultWorldCompletedMessage) {
                    if (!Dlc1.Instance.IsAcquired()) {
                        ScreenController.Instance.GoToDlc1SplashScreen();
                    }
                    isShowingDefaultWorldCompletedMessage = false;
                } else if (isShowingWinterworldIntroMessage) {
                    isShowingWinterworldIntroMessage = false;
                    if (!PlayerProfile.instance.HasSeenWinterworldDifficultyInfo) {
                        _ShowMessage("LC_Message_Seasons_TutorialFirst");
                        isShowingWinterworldDifficultyInfo = true;
                    }
                } else if (isShowingWinterworldDifficultyInfo) {
                    isShowingWinterworldDifficultyInfo = false;
                    PlayerProfile.instance.HasSeenWinterworldDifficultyInfo = true;
                } else if (isShowingWinterworldCarOrTruckCompletionMessage) {
                    isShowingWinterworldCarOrTruckCompletionMessage = false;
                    if (!Dlc1.Instance.IsAcquired() && !PlayerProfile.instance.HasSeenWinterworldSlopeManiaRecommendation) {
                        _ShowMessage("LC_Message_Slopemania_Recommend");
                        PlayerProfile.instance.HasSeenWinterworldSlopeManiaRecommendation = true;
                    }
                } else if (isShowingEasterworldIntroMessage)
                {
                    isShowingEasterworldIntroMessage = false;
                    if (!PlayerProfile.instance.HasSeenEasterworldDifficultyInfo)
                    {
                        _ShowMessage("LC_Message_Seasons_TutorialFirst");
                        isShowingEasterworldDifficultyInfo = true;
                    }
                }
                else if (isShowingEasterworldDifficultyInfo)
                {
                    isShowingEasterworldDifficultyInfo = false;
                    PlayerProfile.instance.HasSeenEasterworldDifficultyInfo = true;
                }
                else if (isShowingEasterworldCarOrTruckCompletionMessage)
                {
                    isShowingEasterworldCarOrTruckCompletionMessage = false;
                    if (!Dlc1.Instance.IsAcquired() && !PlayerProfile.instance.HasSeenEasterworldSlopeManiaRecommendation)
                    {
                        _ShowMessage("LC_Message_Slopemania_Recommend");
                        PlayerProfile.instance.HasSeenEasterworldSlopeManiaRecommendation = true;
                    }
                }
                else if (dlc2TrainsWelcomeMessageStep == 1) {
                    _ShowMessage("LC_Info_Trains_Welcome02");
                    dlc2TrainsWelcomeMessageStep = 2;
                } else if (dlc2TrainsWelcomeMessageStep == 2) {
                    if (Dlc2Trains.Instance.IsAcquired()) {
                        dlc2TrainsWelcomeMessageStep = 4;
                        PlayerProfile.instance.HasSeenDlc2TrainsWelcomeMessage = true;
                    } else {
                        _ShowMessage("LC_Info_Trains_Trial");
                        dlc2TrainsWelcomeMessageStep = 3;
                    }
                } else if (dlc2TrainsWelcomeMessageStep == 3) {
                    dlc2TrainsWelcomeMessageStep = 4;
                    PlayerProfile.instance.HasSeenDlc2TrainsWelcomeMessage = true;
                } else if (isShowingHalloweenworldIntroMessage) {
                    isShowingHalloweenworldIntroMessage = false;
                    if (!PlayerProfile.instance.HasSeenHalloweenworldDifficultyInfo) {
                        _ShowMessage("LC_Message_Seasons_TutorialFirst");
                        isShowingHalloweenworldDifficultyInfo = true;
                    }
                } else if (isShowingHalloweenworldDifficultyInfo) {
                    isShowingHalloweenworldDifficultyInfo = false;
                    PlayerProfile.instance.HasSeenHalloweenworldDifficultyInfo = true;
                } else if (isShowingHalloweenworldCarOrTruckCompletionMessage) {
                    isShowingHalloweenworldCarOrTruckCompletionMessage = false;
                    if (!Dlc1.Instance.IsAcquired() && !PlayerProfile.instance.HasSeenHalloweenworldSlopeManiaRecommendation) {
                        _ShowMessage("LC_Message_Slopemania_Recommend");
                        PlayerProfile.instance.HasSeenHalloweenworldSlopeManiaRecommendation = true;
                    }
                }

                break;
            case "URLButton":
                // Opens whatever address URLLabel supplies through Unity's Application.OpenURL.
                Application.OpenURL(URLLabel.GetURL());
                break;
            case "ScoreButton":
                // Shows the overall leaderboard by its ID.
                TordeRel.GamersNetwork.GamersNetwork.ShowLeaderboard(Leaderboards.Instance.Overall.leaderboardID);
                break;
            default:
                // A successful switch sets the mover's world, refreshes the enabled states so the
                // new active world's button is disabled, and then raises MoveButtonPressed.
                if (button == defaultWorldMapButton) {
                    worldMapMover.SetWorld(PersistentProfile.World.Default);
                    UpdateWorldButtons();
                    FireMoveButtonEvent();
                } else if (button == dlc1WorldMapButton) {
                    // Without Dlc1 the world is not changed and the splash screen opens, yet
                    // FireMoveButtonEvent still runs, so the profile records a move press either
                    // way.
                    if (Dlc1.Instance.IsAcquired()) {
                        worldMapMover.SetWorld(PersistentProfile.World.Dlc1);
                        UpdateWorldButtons();
                    } else {
                        ScreenController.Instance.GoToDlc1SplashScreen();
                    }
                    FireMoveButtonEvent();
               } else if (button == dlc2TrainsWorldMapButton) {
                    // Trains switches with no ownership or availability check here.
                    worldMapMover.SetWorld(PersistentProfile.World.Trains);
                    UpdateWorldButtons();
                    FireMoveButtonEvent();
                } else if (button == winterworldMapButton) {
                    // Seasonal worlds switch only when IsWorldAvailable is true. Otherwise an
                    // unavailable message opens, no move event is raised and no follow-up flag is
                    // set, so OK just closes it.
                    if (Winterworld.Instance.IsWorldAvailable()) {
                        worldMapMover.SetWorld(PersistentProfile.World.Winterworld);
                        UpdateWorldButtons();
                        FireMoveButtonEvent();
                    } else {
                        _ShowMessage("LC_Winterworld_Splash_Unavailable");
                    }
                }
                else if (button == easterworldMapButton)
                {
                    if (Easterworld.Instance.IsWorldAvailable())
                    {
                        worldMapMover.SetWorld(PersistentProfile.World.Easterworld);
                        UpdateWorldButtons();
                        FireMoveButtonEvent();
                    }
                    else
                    {
                        _ShowMessage("LC_Easterworld_Splash_Unavailable");
                    }
                } else if (button == halloweenworldMapButton) {
                    if (Halloweenworld.Instance.IsWorldAvailable()) {
                        worldMapMover.SetWorld(PersistentProfile.World.Halloweenworld);
                        UpdateWorldButtons();
                        FireMoveButtonEvent();
                    } else {
                        _ShowMessage("LC_Halloweenworld_Splash_Unavailable");
                    }
                } else {
                    // Any other button that reaches this handler is logged as an error rather than
                    // thrown.
                    Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
                }
                break;
        }
    }

    private void FireMoveButtonEvent() {
        // The profile flag is set before the event, so it is recorded even when there are no
        // subscribers. The null check skips raising the event when nobody listens.
        PlayerProfile.instance.HasPressedWorldMapMoveButton = true;

        if (MoveButtonPressed != null) {
            MoveButtonPressed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Acts only on objects that have an AnimatedMeshButton. It toggles every Collider on such an
    /// object, so a region cannot be hit while a box is open. Colliders on objects without that
    /// component are left alone.
    /// </summary>
    private static void SetRegionButtonEnabled(GameObject o, bool isEnabled) {

        var regionButton = o.GetComponent<AnimatedMeshButton>();
        var colliders = o.GetComponents<Collider>();
        if (regionButton != null && colliders != null) {
            foreach (var routeCollider in colliders) {
                routeCollider.enabled = isEnabled;
            }
        }

    }

    /// <summary>
    /// Hover needs no response on this screen.
    /// </summary>
    public override void OnButtonEntered(Button button) {
    }

    public override void OnButtonExited(Button button) {
    }

    /// <summary>
    /// Debug panel, drawn only while the cheat GUI is visible. Each button applies to every region
    /// in the current world's range and to levels 0 to 7.
    /// </summary>
    private void OnGUI() {
        		// The whole panel depends on the cheat GUI flag. OnGUI can run several times per
        		// frame, and GUILayout.Button returns true only during the event in which the
        		// click happens.
        		if (Cheat.Instance.isGuiVisible) {
			try {
				// A 200 by 500 area in the top-left corner, 10 pixels in from each edge.
				GUILayout.BeginArea(new Rect(10f, 10f, 200f, 500f));
				GUILayout.BeginHorizontal();
				GUILayout.BeginVertical();

			    var worldId = worldMapMover.GetWorld();
			    int regionMin;
			    int regionMax;
			    // Inclusive region range per world. For example, Default covers regions 0 to 4, so
			    // one button press sends 5 × 8 = 40 notifications; each seasonal world has a
			    // single region, which gives 8.
			    switch (worldId) {
			        case PersistentProfile.World.Default:
			            regionMin = 0;
			            regionMax = 4;
			            break;
			        case PersistentProfile.World.Dlc1:
			            regionMin = 5;
			            regionMax = 7;
			            break;
			        case PersistentProfile.World.Trains:
			            regionMin = Dlc2Trains.firstRegion;
			            regionMax = Dlc2Trains.lastRegion;
			            break;
			        case PersistentProfile.World.Winterworld:
			            regionMin = Winterworld.firstRegion;
			            regionMax = Winterworld.firstRegion;
			            break;
				    case PersistentProfile.World.Easterworld:
				        regionMin = Easterworld.firstRegion;
				        regionMax = Easterworld.firstRegion;
				        break;
				    case PersistentProfile.World.Halloweenworld:
				        regionMin = Halloweenworld.firstRegion;
				        regionMax = Halloweenworld.firstRegion;
				        break;
			        default:
			            // An unknown world throws here. The catch at the end of the method
			            // swallows the exception, so no buttons are drawn for that world.
			            throw new InvalidOperationException();
			    }


			    // Every cheat button is 40 pixels high.
			    var height = GUILayout.Height(40f);

				// Car
				if (GUILayout.Button("Car accomplish all", height)) {
					for (var region = regionMin; region <= regionMax; region++) {
						for (var level = 0; level < 8; level++) {
							// Marks each level accomplished with the car and a score of 1000.
							// Example: on Dlc1, regions 5 to 7 give 3 × 8 = 24 calls.
							PlayerProfile.instance.NotifyLevelAccomplished(region, level, VehicleId.Car, 1000);
						}
					}
				}

				// Truck
				if (GUILayout.Button("Truck accomplish all", height)) {
				    for (var region = regionMin; region <= regionMax; region++) {
				        for (var level = 0; level < 8; level++) {
				            // Same loop as the car button, with the truck as vehicle.
				            PlayerProfile.instance.NotifyLevelAccomplished(region, level, VehicleId.Truck, 1000);
				        }
				    }
				}

				// Juggernaut
				if (GUILayout.Button("Juggernaut accomplish all", height)) {
				    for (var region = regionMin; region <= regionMax; region++) {
				        for (var level = 0; level < 8; level++) {
				            // Same loop again, with the juggernaut as vehicle.
				            PlayerProfile.instance.NotifyLevelAccomplished(region, level, VehicleId.Juggernaut, 1000);
				        }
				    }

                }

                // Unaccomplish
                if (GUILayout.Button("Unaccomplish all", height)) {
				    for (var region = regionMin; region <= regionMax; region++) {
				        for (var level = 0; level < 8; level++) {
				            // Takes no vehicle or score and walks the same region and level range
				            // as the accomplish buttons.
				            PlayerProfile.instance.NotifyLevelUnaccomplished(region, level);
				        }
				    }

                }

				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			} catch (InvalidOperationException) {
			}
		}
    }

    /// <summary>
    /// Called from AwakeEx and on the mover's WorldSet event. Default opens the overview tutorial
    /// until the profile records it passed. Trains restarts the welcome sequence at step 1 until
    /// HasSeenDlc2TrainsWelcomeMessage is saved.
    /// </summary>
    private void OnWorldSet(PersistentProfile.World world) {
        switch (world) {
            case PersistentProfile.World.Default:
                // Render hints
                if (!PlayerProfile.instance.IsOverviewTutorialPassed) {
                    _ShowTutorialMessage();
                }
                break;
            case PersistentProfile.World.Trains:
                if (!PlayerProfile.instance.HasSeenDlc2TrainsWelcomeMessage) {
                    _ShowMessage("LC_Info_Trains_Welcome01");
                    dlc2TrainsWelcomeMessageStep = 1;
                }
                break;
            case PersistentProfile.World.Winterworld:
                // The static world holds the world from the previous call, so the splash is
                // skipped when the map comes back to the same world, for example after reloading
                // the screen while still on Winterworld. It is also skipped while the winterworld
                // cheat is On.
                if (WorldMapButtonHandler.world != world) {
                    if (Cheat.Instance.winterworld != Cheat.State.On) {
                        _ShowMessage("LC_Winterworld_Splash_Available");
                        isShowingWinterworldIntroMessage = true;
                    }
                }
                break;
            case PersistentProfile.World.Easterworld:
                // Same rule as the winter world: shown only on a change of world and while the
                // Easter cheat is not On.
                if (WorldMapButtonHandler.world != world)
                {
                    if (Cheat.Instance.easterworld != Cheat.State.On)
                    {
                        _ShowMessage("LC_Easterworld_Splash_Available");
                        isShowingEasterworldIntroMessage = true;
                    }
                }
                break;
            case PersistentProfile.World.Halloweenworld:
                // Same rule for Halloween, gated by its own cheat state.
                if (WorldMapButtonHandler.world != world) {
                    if (Cheat.Instance.halloweenworld != Cheat.State.On) {
                        _ShowMessage("LC_Halloweenworld_Splash_Available");
                        isShowingHalloweenworldIntroMessage = true;
                    }
                }
                break;
        }
        // Recorded after the switch so the comparisons above see the previous world. Being static,
        // it survives this component being destroyed and the scene reloaded.
        WorldMapButtonHandler.world = world;
    }

    /// <summary>
    /// Inspector-assigned world buttons. They are keys in canButtonBeEnabled and are matched by
    /// reference in OnButtonPressed.
    /// </summary>
    public Button defaultWorldMapButton;
    public Button dlc1WorldMapButton;
    public Button dlc2TrainsWorldMapButton;
    public Button winterworldMapButton;
    public Button easterworldMapButton;
    public Button halloweenworldMapButton;
    public tk2dTextMesh globalScoreLabel;
    public SpriteButton backButton;
    public Button[] ButtonsToDisableWhileFacebookScreenActive;

    /// <summary>
    /// The last box opened, or null after OK. _ShowTutorialMessage treats a non-null value as a box
    /// being open.
    /// </summary>
    private GameObject _messageBox;
    private bool _isShowingOverviewTutorial;
    /// <summary>
    /// Follow-up flags mark which box is open so the next OK press knows what to show or save. OK
    /// clears at most one per press.
    /// </summary>
    private bool isShowingDefaultWorldCompletedMessage;
    private bool isShowingWinterworldIntroMessage;
    private bool isShowingWinterworldDifficultyInfo;
    private bool isShowingWinterworldCarOrTruckCompletionMessage;
    private bool isShowingEasterworldIntroMessage;
    private bool isShowingEasterworldDifficultyInfo;
    private bool isShowingEasterworldCarOrTruckCompletionMessage;
    private bool isShowingHalloweenworldIntroMessage;
    private bool isShowingHalloweenworldDifficultyInfo;
    private bool isShowingHalloweenworldCarOrTruckCompletionMessage;

    /// <summary>
    /// Filled in CacheAllowedButtonEnablements and read by UpdateWorldButtons as the upper bound
    /// for each world button's enabled state.
    /// </summary>
    private readonly Dictionary<Button, bool> canButtonBeEnabled = new Dictionary<Button, bool>();

    private WorldMapMover worldMapMover;
    /// <summary>
    /// 0 means no trains welcome is running, 1 to 3 are the open welcome boxes, and 4 means
    /// finished.
    /// </summary>
    private int dlc2TrainsWelcomeMessageStep;

    /// <summary>
    /// Last world handled by OnWorldSet. It starts at Default, so the first visit to a seasonal
    /// world shows its splash.
    /// </summary>
    private static PersistentProfile.World world = PersistentProfile.World.Default;
}
