using UnityEngine;

/**
 * Creates a game object containing an instance of the passed in type, instantiates it
 * and returns it. Use this to instantiate any manager object that you need. It will be
 * persistent across levels.
 */
public static class PluginManager {
    public static MyType CreateManagerObject<MyType>(string name, bool checkIfAlreadyThere = false) where MyType : Component
    {
        try
        {
#if !UNITY_FLASH
            if (checkIfAlreadyThere)
            {
                MyType existingManager = (MyType)GameObject.FindObjectOfType(typeof(MyType));
                if (existingManager != null)
                    return existingManager;
            }
#endif

            GameObject manager = new GameObject(name);
            MyType mgr = manager.AddComponent<MyType>();
            UnityEngine.Object.DontDestroyOnLoad(manager);
            return mgr;
        }
        catch (UnityException e)
        {
            Debug.LogWarning("CreateManagerObject: Unity Exception: " + e.Message);
        }
        return default(MyType);
    }
}
