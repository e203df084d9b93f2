// Part of the Unity engine stand-in: scenes built by code registered with Host.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal SceneManager.Data Info { get { return SceneManager.Get(m_Handle); } }
        public int handle { get { return m_Handle; } }
        public string name { get { return Info?.name; } }
        public string path { get { return Info == null ? null : Info.buildIndex >= 0 ? "Assets/Scenes/" + Info.name + ".unity" : ""; } }
        public int buildIndex { get { return Info?.buildIndex ?? -1; } }
        public bool isLoaded { get { return Info != null && Info.loaded; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return Info != null; }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return World.objects.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene == h).ToArray();
        }
        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class Data { public int handle; public string name; public int buildIndex; public bool loaded; }
        sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool outsideFrame; }

        static readonly List<Data> s_Scenes = new List<Data>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        internal static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
        static int s_NextHandle = 1, s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static Data Get(int handle) { return s_Scenes.FirstOrDefault(s => s.handle == handle); }
        static Data Create(string name, int buildIndex)
        {
            var d = new Data { handle = s_NextHandle++, name = name, buildIndex = buildIndex, loaded = true };
            s_Scenes.Add(d);
            return d;
        }

        public static int sceneCount { get { return s_Scenes.Count(s => s.handle != World.ddolScene); } }
        public static int sceneCountInBuildSettings { get { return s_Builders.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == World.ddolScene) return false;
            Scene old = GetActiveScene();
            s_Active = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_Scenes.Where(s => s.handle != World.ddolScene).ElementAt(index).handle); }
        public static Scene GetSceneByName(string name) { return new Scene(s_Scenes.FirstOrDefault(s => s.name == name && s.handle != World.ddolScene)?.handle ?? 0); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene(s_Scenes.FirstOrDefault(s => s.buildIndex == buildIndex && s.handle != World.ddolScene)?.handle ?? 0); }

        static string NameOf(int index)
        {
            if (index >= 0 && index < s_Builders.Count) return s_Builders[index].Key;
            Debug.LogError("Cannot load scene: Invalid scene index " + index);
            return null;
        }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { string n = NameOf(sceneBuildIndex); if (n != null) LoadScene(n, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { var op = new AsyncOperation(); Queue(sceneName, mode, op); return op; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { string n = NameOf(sceneBuildIndex); return n != null ? LoadSceneAsync(n, mode) : null; }
        static void Queue(string name, LoadSceneMode mode, AsyncOperation op) { s_Pending.Add(new Pending { name = name, mode = mode, op = op, outsideFrame = !World.inFrame }); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            if (scene.IsValid()) Unload(scene.handle);
            op.Complete();
            return op;
        }
        static void Unload(int handle)
        {
            foreach (GameObject g in new Scene(handle).GetRootGameObjects()) World.DestroyNow(g, true);
            Data d = Get(handle);
            if (d == null) return;
            d.loaded = false;
            s_Scenes.Remove(d);
            sceneUnloaded?.Invoke(new Scene(handle));
        }

        // Runs the loads asked for; at a frame's start only those asked between frames. Loads asked while loading wait for the next pass.
        internal static void ProcessPending(bool frameStart)
        {
            foreach (Pending p in s_Pending.ToArray())
            {
                if (frameStart && !p.outsideFrame) continue;
                if (p.op != null && !p.op.allowSceneActivation) continue;
                s_Pending.Remove(p);
                Load(p);
            }
            if (!frameStart) foreach (Pending p in s_Pending) p.outsideFrame = true;
        }

        static void Load(Pending p)
        {
            if (p.mode == LoadSceneMode.Single)
                foreach (Data d in s_Scenes.ToArray())
                    if (d.handle != World.ddolScene) Unload(d.handle);
            int index = s_Builders.FindIndex(b => b.Key == p.name);
            Data scene = Create(p.name, index);
            Scene old = GetActiveScene();
            if (p.mode == LoadSceneMode.Single) { s_Active = scene.handle; World.levelLoadTime = Time.s_Time; }
            int saved = World.buildScene;
            World.buildScene = scene.handle;
            var built = World.sceneBuild = new List<MonoBehaviour>();
            try
            {
                if (index >= 0) s_Builders[index].Value?.Invoke();
                else Debug.LogWarning("Scene '" + p.name + "' is not registered");
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { World.buildScene = saved; World.sceneBuild = null; }
            foreach (MonoBehaviour mb in built) mb.Sync();
            if (p.mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, new Scene(scene.handle));
            try { sceneLoaded?.Invoke(new Scene(scene.handle), p.mode); } catch (Exception e) { Debug.LogException(e); }
            p.op?.Complete();
        }

        internal static void Reset()
        {
            s_Scenes.Clear(); s_Pending.Clear(); s_Builders.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            World.ddolScene = Create("DontDestroyOnLoad", -1).handle;
            s_Active = Create("", -1).handle;
        }
    }
}
