/*
 * Collects developer switches in one singleton component: Inspector flags plus derived properties
 * that other code reads to decide whether the debug GUI may appear and which features, regions,
 * levels and seasonal worlds are unlocked. Outside the entry scene, the GUI is always allowed and
 * every unlock property is forced on.
 */
using System;
using TordeRel.CheatGui;
using UnityEngine;

namespace TordeRel
{
    public class Cheat : SingletonMonoBehaviour<Cheat>
    {
        /// <summary>
        /// Per-world override read by the seasonal world classes: Off hides the world, On forces
        /// it, Auto follows the world's date window; as the first member, Auto is the default
        /// value.
        /// </summary>
        public enum State
        {
            Auto,
            Off,
            On,
        }

        [SerializeField]
        private bool _allowGui;

        public bool allowGui
        {
            get
            {
                bool inTestScene = !EntryScene.IsRunningFromEntryScene();
                // Any one of the three permits the GUI, and launching any scene other than the
                // entry scene counts.
                return _allowGui || inTestScene || Application.isEditor;
            }
        }

        [NonSerialized]
        public bool showGui;

        public bool isGuiVisible
        {
            get
            {
                // Toggling showGui changes nothing unless allowGui also holds.
                return allowGui && showGui;
            }
        }

        private bool showCloudGui;

        [CheatGuiDisplayable(false)]
        public bool isCloudGuiVisible
        {
            get
            {
                return allowGui && showCloudGui;
            }
        }

        [CheatGuiInvokable(true)]
        void ToggleGuiVisibility()
        {
            showGui = !showGui;
        }

        [CheatGuiInvokable(true)]
        void ToggleCloudGuiVisibility()
        {
            showCloudGui = !showCloudGui;
        }

        [SerializeField]
        bool _unlockAllGameFeatures;
        
        [SerializeField]
        bool _unlockAllRegions;

        [SerializeField]
        bool _unlockAllLevels;

        [SerializeField]
        bool _unlockDlc1;

        [SerializeField]
        bool _unlockDlc2Trains;

        [SerializeField]
        bool _unlockJuggernaut;

        [SerializeField]
        bool _unlockTruckHints;

        [SerializeField]
        bool _unlockJuggernautAndJuggernautHints;

        [SerializeField]
        public State winterworld;

        [SerializeField]
        public State easterworld;

        [SerializeField]
        public State halloweenworld;

        public bool unlockAllGameFeatures
        {
            get
            {
                // Master switch ORed into every other unlock property below, and forced on
                // whenever the game was not started through the entry scene.
                return _unlockAllGameFeatures || !EntryScene.IsRunningFromEntryScene();
            }
        }
        
        public bool unlockAllRegions
        {
            get
            {
                return unlockAllGameFeatures || _unlockAllRegions;
            }
        }

        public bool unlockAllLevels
        {
            get
            {
                return unlockAllGameFeatures || _unlockAllLevels;
            }
        }

        public bool unlockDlc1
        {
            get
            {
                return unlockAllGameFeatures || _unlockDlc1;
            }
        }

        public bool unlockDlc2Trains
        {
            get
            {
                return unlockAllGameFeatures || _unlockDlc2Trains;
            }
        }

        public bool unlockJuggernaut
        {
            get
            {
                // The combined flag unlocks both this and the Juggernaut hints, while
                // _unlockJuggernaut unlocks only this.
                return unlockAllGameFeatures || _unlockJuggernautAndJuggernautHints || _unlockJuggernaut;
            }
        }

        public bool unlockTruckHints
        {
            get
            {
                return unlockAllGameFeatures || _unlockTruckHints;
            }
        }

        public bool unlockJuggernautHints
        {
            get
            {
                return unlockAllGameFeatures || _unlockJuggernautAndJuggernautHints;
            }
        }

        public bool showTutorials = true;
        
        protected override void Awake()
        {
            base.Awake();

            // Reset after base.Awake so the debug GUI starts hidden, and because showGui is
            // NonSerialized it is never restored from scene data.
            showGui = false;
        }
    }
}
