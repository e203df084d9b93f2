// Part of the Unity engine stand-in: Host, what the Unity player does around the game (frame loop, input, scenes), and the world it drives.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

namespace UnityEngine
{
    /// <summary>
    /// Host plays the Unity player's part. Frame runs one frame in this order: starts, fixed steps
    /// with their coroutines, Update, due scheduled items, LateUpdate, end-of-frame coroutines,
    /// queued destroys, then scene loads. Unlike Unity, Frame never sends OnGUI, so immediate-mode
    /// GUI code runs only through PressGUIButton or DrawGUI. Each of those sends OnGUI once, where
    /// Unity sends it several times per frame, once per event.
    /// </summary>
    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        public static bool IsQuitting { get; internal set; }

        public static void Reset(string persistentDataPath = null)
        {
            foreach (GameObject go in World.objects.ToArray())
                if (!go.m_Destroyed) go.OnDestroyNow(true);
            World.objects.Clear(); World.behaviours.Clear(); World.startQueue.Clear(); World.destroyQueue.Clear();
            Coroutines.all.Clear(); Camera.s_All.Clear(); Collider.s_All.Clear();
            ScheduledItem.all.Clear();
            World.inFrame = false; World.phase = 0; World.buildScene = 0; World.sceneBuild = null;
            SceneManager.Reset();
            Application.Reset(persistentDataPath);
            PlayerPrefs.Reset();
            Time.Reset(); Input.Reset(); Screen.Reset();
            QualitySettings.s_Level = QualitySettings.DefaultLevel;
            lock (Log) Log.Clear();
            IsQuitting = false;
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = SceneManager.s_Builders.FindIndex(b => b.Key == name);
            var entry = new KeyValuePair<string, Action>(name, build);
            if (i >= 0) SceneManager.s_Builders[i] = entry; else SceneManager.s_Builders.Add(entry);
        }

        public static void Frames(int n, float dt = 1f / 60f) { for (int i = 0; i < n; i++) Frame(dt); }

        public static void Frame(float dt = 1f / 60f)
        {
            if (World.inFrame) throw new InvalidOperationException("Host.Frame called from inside a frame");
            World.inFrame = true;
            try
            {
                Time.Advance(dt);
                SceneManager.ProcessPending(true);
                World.RunStarts();
                Time.s_InFixed = true;
                try
                {
                    while (Time.NextFixedStep())
                    {
                        World.phase = 1;
                        World.Each("FixedUpdate");
                        Coroutines.Resume(Coroutines.AfterFixed);
                    }
                }
                finally { Time.s_InFixed = false; }
                World.RunStarts();
                World.phase = 2;
                World.Each("Update");
                ScheduledItem.RunDue();
                Coroutines.Resume(Coroutines.AfterUpdate);
                World.phase = 3;
                World.Each("LateUpdate");
                World.phase = World.PhaseEndOfFrame;
                Coroutines.Resume(Coroutines.EndOfFrame);
                World.ProcessDestroys();
                SceneManager.ProcessPending(false);
                World.Compact();
            }
            finally
            {
                World.inFrame = false;
                World.phase = 0;
                Input.EndFrame();
            }
        }

        public static void SetMousePosition(float x, float y) { Input.s_Mouse = new Vector3(x, y, 0f); }
        public static void SetMouseButton(int button, bool down) { Input.SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void SetScreenSize(int width, int height) { Screen.s_Width = width; Screen.s_Height = height; }
        // The part of the screen no notch or rounded corner covers; null gives the whole screen.
        public static void SetSafeArea(Rect? area) { Screen.s_SafeArea = area; }

        /// <summary>
        /// Presses the immediate-mode GUI button labelled text, as a click does: OnGUI is sent to
        /// the running behaviours and the first button drawn with that label returns true. False
        /// when none was drawn.
        /// </summary>
        public static bool PressGUIButton(string text)
        {
            GUI.s_Pressed = text;
            try
            {
                World.Each("OnGUI");
                return GUI.s_Pressed == null;
            }
            finally { GUI.s_Pressed = null; }
        }

        /// <summary>
        /// Draws the immediate-mode GUI once, as a window's repaint does: OnGUI is sent to the
        /// running behaviours. Returns the texts drawn, in order.
        /// </summary>
        public static List<string> DrawGUI()
        {
            GUI.s_Drawn = new List<string>();
            try
            {
                World.Each("OnGUI");
                return GUI.s_Drawn;
            }
            finally { GUI.s_Drawn = null; }
        }

        /// <summary>
        /// Clicks a UI button, as the event system does: its onClick runs when it is active,
        /// enabled and interactable.
        /// </summary>
        public static void Click(UnityEngine.UI.Button button)
        {
            if (button.enabled && button.gameObject.activeInHierarchy && button.interactable) button.onClick.Invoke();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Messages.Send(mb, "OnApplicationPause", paused);
        }
    }

    // The one process-wide world: live objects, behaviours, pending Starts and destructions.
    static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static bool inFrame;
        internal const int PhaseEndOfFrame = 4;
        internal static int phase;            // 1 fixed, 2 update, 3 late update, 4 end of frame
        internal static int ddolScene, buildScene;
        internal static List<MonoBehaviour> sceneBuild;

        internal static int CurrentScene { get { return buildScene != 0 ? buildScene : SceneManager.GetActiveScene().handle; } }

        internal static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_On) continue;
                    mb.m_Started = true;
                    Messages.Send(mb, "Start");
                }
            }
        }

        internal static void Each(string message)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_On) continue;
                Messages.Send(mb, message);
            }
        }

        // Sends Awake/OnEnable/OnDisable where the active-in-hierarchy state of go and its children changed.
        internal static void Refresh(GameObject go)
        {
            if (go == null || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == go.m_ActiveCached) return;
            go.m_ActiveCached = now;
            if (!now) Coroutines.StopInactive(go);
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) mb.Sync();
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Refresh(child.m_GameObject);
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform p = go.m_Transform.m_Parent;
                go.OnDestroyNow(messages);
                if (p != null) p.m_Children.Remove(go.m_Transform);
            }
            else obj.OnDestroyNow(messages);
        }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 100 && destroyQueue.Count > 0; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < destroyQueue.Count; i++)
                    if (Time.s_Time >= destroyQueue[i].Value - 1e-6) { due.Add(destroyQueue[i].Key); destroyQueue.RemoveAt(i--); }
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o, true);
            }
        }

        internal static void Compact()
        {
            objects.RemoveAll(g => g.m_Destroyed);
            behaviours.RemoveAll(b => b.m_Destroyed);
            Coroutines.Compact();
        }
    }
}
