/*
 * Keeps one instance of T reachable through a static field: Awake registers the first instance and
 * destroys later duplicate components, OnDestroy clears the field, and Instance fills an empty
 * field by searching the scene and then by creating a new GameObject.
 */
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// A MonoBehaviour with one registered instance. Instance finds or creates one when none is
    /// registered; DoesInstanceExist never does.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour
        where T : SingletonMonoBehaviour<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed instance as missing, so
                // Instance replaces it.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null)
                {
                    // AddComponent runs Awake, which registers the new instance.
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        public static bool DoesInstanceExist()
        {
            return _instance != null;
        }

        protected virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Debug.LogWarning("[" + typeof(T).Name + "] another instance exists on " + _instance.gameObject.name +
                                 "; destroying the one on " + gameObject.name);
                // Only the duplicate component is destroyed; its GameObject stays.
                Destroy(this);
                return;
            }
            _instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            // A destroyed duplicate fails this check, so the registered instance stays registered.
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
