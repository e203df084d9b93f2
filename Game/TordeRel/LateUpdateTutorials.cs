/*
 * Decides, after each update, which one-time tutorial message boxes to show. The static
 * constructor builds a priority-ordered list of check delegates, and CheckTutorials runs them in
 * order while CanShowTutorial allows it. Each check tests a "seen" flag and a condition on the
 * current region, level, checkpoint count or level type, then shows a box and sets the flag. Most
 * flags live in the shared PlayerProfile singleton, so those hints appear once per player; the
 * juggernaut and crazy-level flags live in the LevelProfile passed in, so those appear once per
 * level. NotifyBridgeBroken sets static state that the hint check reads later.
 */
using TordeRel.Tracker;
using System.Collections.Generic;
using System;

namespace TordeRel
{
    /// <summary>
    /// Tutorial hints that are checked after each update and shown at most once each, using flags
    /// saved in the player or level profile.
    /// </summary>
    static class LateUpdateTutorials
    {
        /// <summary>
        /// All three must hold: the game was started from the entry scene, no message is on screen,
        /// and Ingame is in its edit state.
        /// </summary>
        private static bool CanShowTutorial()
        {
            return EntryScene.IsRunningFromEntryScene() && 
                   !SingletonInitializationBehaviour<Ingame>.instance.IsShowingMessage() &&
                   SingletonInitializationBehaviour<Ingame>.instance.IsInEditState();
        }

        /// <summary>
        /// This initial list is replaced by the static constructor.
        /// </summary>
        static List<Action<LevelProfile>> tutorials = new List<Action<LevelProfile>>();

        /// <summary>
        /// Runs once, before the class is first used, after the field initializer, so the list used
        /// by CheckTutorials is always this one. A new hint goes in at the position of its
        /// priority. Only the juggernaut and crazy-level entries use the lambda's profile argument;
        /// the rest ignore it.
        /// </summary>
        static LateUpdateTutorials()
        {
            // Order sets priority: each hint opens a message box, which stops the later checks in
            // the same pass.
            tutorials = new List<Action<LevelProfile>>
            {
                (levelProfile) => { CheckJuggernautMessageCondition(levelProfile); },
                (levelProfile) => { CheckFineGridMessageCondition(); },
                (levelProfile) => { CheckFineGridMessage2Condition(); },
                (levelProfile) => { CheckSlopeMessageCondition(); },
                (levelProfile) => { CheckCheckpointMessageCondition(); },
                (levelProfile) => { CheckWinterworldSlopeMessageCondition(); },
                (levelProfile) => { CheckWinterworldCheckpointMessageCondition(); },
                (levelProfile) => { CheckEasterworldSlopeMessageCondition(); },
                (levelProfile) => { CheckEasterworldCheckpointMessageCondition(); },
                (levelProfile) => { CheckEasterworldFlowerJointMessageCondition(); },
                (levelProfile) => { CheckHalloweenworldSlopeMessageCondition(); },
                (levelProfile) => { CheckHalloweenworldCheckpointMessageCondition(); },
                (levelProfile) => { CheckHalloweenworldFlowerJointMessageCondition(); },
                (levelProfile) => { CheckHintMessageCondition(); },
                (levelProfile) => { CheckCrazyLevelMessageCondition(levelProfile); }
            };
        }

        /// <summary>
        /// The profile must not be null whenever hints may show, because the first and last entries
        /// read its fields. When CanShowTutorial is false at the start, nothing runs.
        /// </summary>
        internal static void CheckTutorials(LevelProfile levelProfile)
        {
            // Once an entry opens a box, the next loop pass fails the gate and stops, so at most
            // one hint appears per call and the others wait for later calls.
            foreach (var tutorial in tutorials)
            {
                // Rechecked before every entry because a hint shown by the previous entry makes
                // the game show a message.
                if (!CanShowTutorial())
                {
                    break;
                }

                // Each entry returns nothing, so the only sign that it showed a box is the gate
                // failing on the next pass.
                tutorial(levelProfile);
            }
        }

        /// <summary>
        /// Per-level flag, so the hint appears once for each level that has the juggernaut enabled.
        /// </summary>
        private static void CheckJuggernautMessageCondition(LevelProfile levelProfile)
        {
            // The flag is read before the more costly enabled check, so once set, later calls for
            // this level skip the hint at once.
            if (!levelProfile.hasPassedJuggernautTutorial)
            {
                // The enabled check uses the loaders' current region and level, while the flag
                // goes into whichever profile was passed in.
                if (Dlc1.Instance.IsJuggernautEnabledInLevel(
                        RegionLoader.Instance.currentRegion,
                        LevelLoader.Instance.currentLevel))
                {
                    SingletonInitializationBehaviour<Ingame>.instance.ShowJuggernautMessageBox();
                    // Set after the box is shown, so the next call finds it true and does not show
                    // the box again.
                    levelProfile.hasPassedJuggernautTutorial = true;
                }
            }
        }

        private static void CheckFineGridMessageCondition()
        {
            // A player-wide flag, so only the first qualifying level across all regions shows this
            // hint.
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.IsFineGridTutorialPassed)
            {
                int currentRegion = RegionLoader.Instance.currentRegion;
                int currentLevel = LevelLoader.Instance.currentLevel;
                // The global index lets the code compare a (region, level) pair with a threshold
                // pair in one integer comparison.
                int currentGlobalLevel = RegionLoader.GetGlobalLevelIndex(currentRegion, currentLevel);
                // Excludes all three holiday worlds, not just winter.
                bool notInHolidayWorldRegion = !SingletonMonoBehaviour<Winterworld>.Instance.IsCurrentRegionOfWorld() && !SingletonMonoBehaviour<Easterworld>.Instance.IsCurrentRegionOfWorld() && !SingletonMonoBehaviour<Halloweenworld>.Instance.IsCurrentRegionOfWorld();
                // Train regions qualify only from the level with index 1 of the first train region
                // onward.
                bool dlc2RegionAndGlobalLevelIndex = Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains () && !(currentGlobalLevel < RegionLoader.GetGlobalLevelIndex(TordeRel.Dlc2Trains.firstRegion, 1));
                // Main regions qualify from region 1, level 1 onward; holiday regions never
                // trigger this hint.
                if( ( currentGlobalLevel >= RegionLoader.GetGlobalLevelIndex(1, 1) && notInHolidayWorldRegion ) || dlc2RegionAndGlobalLevelIndex )
                {
                    // Example: outside the holiday and train regions, a level whose global index
                    // is below that of (1, 1) fails both branches and shows nothing. The train
                    // branch only matters when the first branch fails, so a train level at or
                    // above (1, 1) that is outside the holiday worlds already qualifies through
                    // the first branch.
                    ShowFineGridMessageBoxAndNotifyTutorialPassed();
                }
            }
        }

        /// <summary>
        /// Internal so other code can show the box directly; because the flag is set here too,
        /// CheckFineGridMessageCondition skips the hint afterwards.
        /// </summary>
        internal static void ShowFineGridMessageBoxAndNotifyTutorialPassed()
        {
            SingletonInitializationBehaviour<Ingame>.instance.ShowFineGridMessageBox();
            SingletonInitializationBehaviour<PlayerProfile>.instance.IsFineGridTutorialPassed = true;
        }

        /// <summary>
        /// Uses its own player flag, separate from the first fine-grid hint, so both can appear.
        /// </summary>
        private static void CheckFineGridMessage2Condition()
        {
            // check for fine grid message 2
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.IsFineGridTutorial2Passed)
            {
                int currentRegion = RegionLoader.Instance.currentRegion;
                int currentLevel = LevelLoader.Instance.currentLevel;
                // Regions 8, 9 and 13 are the first regions of the winter, easter and halloween
                // worlds.
                if (currentRegion == TordeRel.Winterworld.firstRegion || currentRegion == TordeRel.Easterworld.firstRegion || currentRegion == TordeRel.Halloweenworld.firstRegion)
                {
                    // Level 1 of any of the three worlds' first regions qualifies, but the flag is
                    // shared, so only the first of those levels the player reaches shows the box.
                    if (currentLevel == 1)
                    {
                        ShowFineGridMessageBox2AndNotifyTutorialPassed();
                    }
                }
            }
        }

        /// <summary>
        /// Internal counterpart of the check above; setting the flag here keeps the check from
        /// showing the box a second time.
        /// </summary>
        internal static void ShowFineGridMessageBox2AndNotifyTutorialPassed()
        {
            SingletonInitializationBehaviour<Ingame>.instance.ShowFineGridMessageBox2();
            SingletonInitializationBehaviour<PlayerProfile>.instance.IsFineGridTutorial2Passed = true;
        }

        /// <summary>
        /// Player-wide flag with an exact match instead of a range, so a player who never plays in
        /// edit state on that one level never sees this hint.
        /// </summary>
        private static void CheckSlopeMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.IsSlopeTutorialPassed)
            {
                int currentRegion = RegionLoader.Instance.currentRegion;
                int currentLevel = LevelLoader.Instance.currentLevel;
                int currentGlobalLevel = RegionLoader.GetGlobalLevelIndex(currentRegion, currentLevel);
                // Exact match, so the hint fires only on region 5, level 0.
                if (currentGlobalLevel == RegionLoader.GetGlobalLevelIndex(5, 0))
                {
                    SingletonInitializationBehaviour<Ingame>.instance.ShowSlopeMessageBox();
                    SingletonInitializationBehaviour<PlayerProfile>.instance.IsSlopeTutorialPassed = true;
                }
            }
        }

        /// <summary>
        /// Same shape as the main slope check, but the level is tied to Winterworld's first region
        /// and the flag is only for this world.
        /// </summary>
        private static void CheckWinterworldSlopeMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenWinterworldSlopeMessage)
            {
                int currentRegion = RegionLoader.Instance.currentRegion;
                int currentLevel = LevelLoader.Instance.currentLevel;
                int currentGlobalLevel = RegionLoader.GetGlobalLevelIndex(currentRegion, currentLevel);
                // Fires only on level 0 of the world's first region.
                if (currentGlobalLevel == RegionLoader.GetGlobalLevelIndex(TordeRel.Winterworld.firstRegion, 0))
                {
                    SingletonInitializationBehaviour<Ingame>.instance.ShowWinterworldSlopeMessageBox();
                    SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenWinterworldSlopeMessage = true;
                }
            }
        }

        /// <summary>
        /// Easter version of the per-world slope hint, with its own flag so it does not depend on
        /// the winter or main hints.
        /// </summary>
        private static void CheckEasterworldSlopeMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenEasterworldSlopeMessage)
            {
                int currentRegion = RegionLoader.Instance.currentRegion;
                int currentLevel = LevelLoader.Instance.currentLevel;
                int currentGlobalLevel = RegionLoader.GetGlobalLevelIndex(currentRegion, currentLevel);
                // Level 0 of Easterworld's first region is the only match; any other level leaves
                // the flag unset.
                if (currentGlobalLevel == RegionLoader.GetGlobalLevelIndex(TordeRel.Easterworld.firstRegion, 0))
                {
                    SingletonInitializationBehaviour<Ingame>.instance.ShowEasterworldSlopeMessageBox();
                    SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenEasterworldSlopeMessage = true;
                }
            }
        }

        /// <summary>
        /// Halloween version of the per-world slope hint, keeping its own flag in the player
        /// profile.
        /// </summary>
        private static void CheckHalloweenworldSlopeMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenHalloweenworldSlopeMessage)
            {
                int currentRegion = RegionLoader.Instance.currentRegion;
                int currentLevel = LevelLoader.Instance.currentLevel;
                int currentGlobalLevel = RegionLoader.GetGlobalLevelIndex(currentRegion, currentLevel);
                // Exact match again, so the hint waits until the player is on level 0 of
                // Halloweenworld's first region.
                if (currentGlobalLevel == RegionLoader.GetGlobalLevelIndex(TordeRel.Halloweenworld.firstRegion, 0))
                {
                    SingletonInitializationBehaviour<Ingame>.instance.ShowHalloweenworldSlopeMessageBox();
                    SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenHalloweenworldSlopeMessage = true;
                }
            }
        }

        /// <summary>
        /// Example: a level with 2 checkpoints passes the count test, and one with 1 does not. The
        /// flag is read first, so once it is set the later calls do not query the checkpoint count
        /// or the worlds.
        /// </summary>
        private static void CheckCheckpointMessageCondition()
        {
            // Shown only for levels with more than one checkpoint, and only outside the holiday
            // worlds, which have their own hints.
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.IsCheckpointTutorialPassed &&
                SingletonInitializationBehaviour<BridgeController>.instance.GetCheckpointCount() > 1 &&
                !SingletonMonoBehaviour<Winterworld>.Instance.IsCurrentRegionOfWorld() &&
                !SingletonMonoBehaviour<Easterworld>.Instance.IsCurrentRegionOfWorld() &&
                !SingletonMonoBehaviour<Halloweenworld>.Instance.IsCurrentRegionOfWorld())
            {
                // The flag is set only after the box is shown, so a level that fails any condition
                // leaves the hint pending for a later level.
                SingletonInitializationBehaviour<Ingame>.instance.ShowCheckpointMessageBox();
                SingletonInitializationBehaviour<PlayerProfile>.instance.IsCheckpointTutorialPassed = true;
            }
        }

        /// <summary>
        /// Mirror of the main checkpoint check, limited to Winterworld regions instead of excluding
        /// them.
        /// </summary>
        private static void CheckWinterworldCheckpointMessageCondition()
        {
            // The world test comes last, so it runs only when the flag is unset and the level has
            // at least two checkpoints.
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenWinterworldCheckpointMessage &&
                SingletonInitializationBehaviour<BridgeController>.instance.GetCheckpointCount() > 1 &&
                SingletonMonoBehaviour<Winterworld>.Instance.IsCurrentRegionOfWorld())
            {
                SingletonInitializationBehaviour<Ingame>.instance.ShowWinterworldCheckpointMessageBox();
                SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenWinterworldCheckpointMessage = true;
            }
        }

        /// <summary>
        /// Easter version of the per-world checkpoint hint, with the same two-checkpoint threshold.
        /// </summary>
        private static void CheckEasterworldCheckpointMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenEasterworldCheckpointMessage &&
                SingletonInitializationBehaviour<BridgeController>.instance.GetCheckpointCount() > 1 &&
                SingletonMonoBehaviour<Easterworld>.Instance.IsCurrentRegionOfWorld())
            {
                SingletonInitializationBehaviour<Ingame>.instance.ShowEasterworldCheckpointMessageBox();
                SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenEasterworldCheckpointMessage = true;
            }
        }

        /// <summary>
        /// The level test is in a separate public method, so other code can ask the same question
        /// this check uses.
        /// </summary>
        private static void CheckEasterworldFlowerJointMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenEasterworldFlowerJointMessage &&        
                IsEasterworldFlowerJointTutorialLevel())
            {
                SingletonInitializationBehaviour<Ingame>.instance.ShowEasterworldFlowerJointMessageBox();
                SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenEasterworldFlowerJointMessage = true;
            }
        }

        /// <summary>
        /// Compares region and level separately instead of through a global index, so only that
        /// exact pair matches.
        /// </summary>
        public static bool IsEasterworldFlowerJointTutorialLevel()
        {
            // Region 9 is the first easter region; the hint belongs to its level 2.
            return RegionLoader.Instance.currentRegion == TordeRel.Easterworld.firstRegion && LevelLoader.Instance.currentLevel == 2;
        }

        /// <summary>
        /// Halloween version of the per-world checkpoint hint, with its own player flag.
        /// </summary>
        private static void CheckHalloweenworldCheckpointMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenHalloweenworldCheckpointMessage &&
                SingletonInitializationBehaviour<BridgeController>.instance.GetCheckpointCount() > 1 &&
                SingletonMonoBehaviour<Halloweenworld>.Instance.IsCurrentRegionOfWorld())
            {
                SingletonInitializationBehaviour<Ingame>.instance.ShowHalloweenworldCheckpointMessageBox();
                SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenHalloweenworldCheckpointMessage = true;
            }
        }

        /// <summary>
        /// The level test sits in IsHalloweenworldFlowerJointTutorialLevel, so the flag is set only
        /// when that method returns true.
        /// </summary>
        private static void CheckHalloweenworldFlowerJointMessageCondition()
        {
            if (!SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenHalloweenworldFlowerJointMessage && IsHalloweenworldFlowerJointTutorialLevel())
            {
                SingletonInitializationBehaviour<Ingame>.instance.ShowHalloweenworldFlowerJointMessageBox();
                SingletonInitializationBehaviour<PlayerProfile>.instance.HasSeenHalloweenworldFlowerJointMessage = true;
            }
        }

        public static bool IsHalloweenworldFlowerJointTutorialLevel()
        {
            return false;
        }

        /// <summary>
        /// Placed near the end of the list, so any of the hints above that qualify in the same pass
        /// show first and this one waits.
        /// </summary>
        private static void CheckHintMessageCondition()
        {
            // Shown only when coins can be bought, or in demo builds.
            if (InAppStoreManager.inAppCoinPurchasesEnabled || SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion)
            {
                // Waits until a bridge has broken during this session, from global level (0, 3)
                // onward.
                if (!SingletonInitializationBehaviour<PlayerProfile>.instance.IsHintTutorialPassed && hasBridgeBroken)
                {
                    int currentRegion = RegionLoader.Instance.currentRegion;
                    int currentLevel = LevelLoader.Instance.currentLevel;
                    // Computed only after the cheaper flag tests pass, so passes where the hint
                    // cannot show skip the loader lookups.
                    int currentGlobalLevel = RegionLoader.GetGlobalLevelIndex(currentRegion, currentLevel);
                    // Example: if a bridge breaks on a level below global index (0, 3), the break
                    // flag stays set and the hint appears on the first later level at or past (0,
                    // 3) that reaches this check in edit state.
                    if (currentGlobalLevel >= RegionLoader.GetGlobalLevelIndex(0, 3))
                    {
                        ShowHintMessageBoxAndNotifyTutorialPassed();
                    }
                }
            }
        }

        /// <summary>
        /// Internal so other code can show the hint box directly; setting the flag keeps
        /// CheckHintMessageCondition from showing it again.
        /// </summary>
        internal static void ShowHintMessageBoxAndNotifyTutorialPassed()
        {
            SingletonInitializationBehaviour<Ingame>.instance.ShowHintMessageBox();
            SingletonInitializationBehaviour<PlayerProfile>.instance.IsHintTutorialPassed = true;
        }

        /// <summary>
        /// Never reset here, so one break keeps the condition true for the rest of the session.
        /// </summary>
        private static bool hasBridgeBroken;

        /// <summary>
        /// The only writer of hasBridgeBroken; CheckHintMessageCondition reads it on later update
        /// passes.
        /// </summary>
        internal static void NotifyBridgeBroken()
        {
            hasBridgeBroken = true;
        }      

        /// <summary>
        /// Per-level flag, so every crazy level shows the hint once.
        /// </summary>
        private static void CheckCrazyLevelMessageCondition(LevelProfile levelProfile)
        {
            // Flag in the passed level profile, checked before asking LevelController whether this
            // is a crazy level.
            if (!levelProfile.hasPassedCrazyLevelTutorial)
            {
                if (SingletonMonoBehaviour<LevelController>.Instance.isCrazyLevel)
                {
                    // Last entry in the list, so on a crazy level it appears only after every hint
                    // above that qualifies has been shown or skipped.
                    SingletonInitializationBehaviour<Ingame>.instance.ShowCrazyLevelMessageBox();
                    levelProfile.hasPassedCrazyLevelTutorial = true;
                }
            }
        }
    }
}
