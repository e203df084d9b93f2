// Part of the Unity engine stand-in: small namespaces the game imports (UI, Events, EventSystems, Assertions, Profiling, Networking, UnityEditor).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase { }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
        List<UnityAction> Calls { get { return m_Calls ?? (m_Calls = new List<UnityAction>()); } }
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveListener(UnityAction call) { Calls.Remove(call); }
        /// <summary>
        /// Only listeners added with AddListener run here, because this stub holds no persistent
        /// calls; Unity's UnityEvent also invokes the listeners set up in the Inspector.
        /// </summary>
        public void Invoke() { foreach (UnityAction c in Calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        /// <summary>
        /// With nothing assigned this stub gives null, while Unity's Graphic falls back to its
        /// default material.
        /// </summary>
        public virtual Material material { get; set; }
    }
    public abstract class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Profiling
{
    public sealed class Profiler { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }
}

namespace UnityEditor
{
    internal sealed class EditorPlaceholder { }
}
