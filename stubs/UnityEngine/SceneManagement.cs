// Part of the Unity engine stand-in: scenes built by code registered with Host.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal SceneManager.Data Info { get { return SceneManager.Get(m_Handle); } }
        public int handle { get { return m_Handle; } }
        public string name { get { return Info?.name; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return World.objects.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene == h).ToArray();
        }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class Data { public int handle; public string name; public int buildIndex; }
        sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool outsideFrame; }

        static readonly List<Data> s_Scenes = new List<Data>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        internal static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
        static int s_NextHandle = 1, s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static Data Get(int handle) { return s_Scenes.FirstOrDefault(s => s.handle == handle); }
        static Data Create(string name, int buildIndex)
        {
            var d = new Data { handle = s_NextHandle++, name = name, buildIndex = buildIndex };
            s_Scenes.Add(d);
            return d;
        }

        public static Scene GetActiveScene() { return new Scene(s_Active); }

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
        static void Queue(string name, LoadSceneMode mode, AsyncOperation op) { s_Pending.Add(new Pending { name = name, mode = mode, op = op, outsideFrame = !World.inFrame }); }

        static void Unload(int handle)
        {
            foreach (GameObject g in new Scene(handle).GetRootGameObjects()) World.DestroyNow(g, true);
            Data d = Get(handle);
            if (d == null) return;
            s_Scenes.Remove(d);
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
            // A name that is not registered still unloads the old scenes and creates an empty
            // active scene with index -1, logging only a warning. Unity logs an error and loads
            // nothing.
            int index = s_Builders.FindIndex(b => b.Key == p.name);
            Data scene = Create(p.name, index);
            if (p.mode == LoadSceneMode.Single) s_Active = scene.handle;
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
            try { sceneLoaded?.Invoke(new Scene(scene.handle), p.mode); } catch (Exception e) { Debug.LogException(e); }
            p.op?.Complete();
        }

        internal static void Reset()
        {
            s_Scenes.Clear(); s_Pending.Clear(); s_Builders.Clear();
            sceneLoaded = null;
            World.ddolScene = Create("DontDestroyOnLoad", -1).handle;
            s_Active = Create("", -1).handle;
        }
    }
}
