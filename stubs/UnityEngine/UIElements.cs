// Part of the Unity engine stand-in: UIElements VisualElement scheduling (driven by Host.Frame) and style sheets.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class StyleSheet : ScriptableObject { }

    public interface IVisualElementScheduledItem
    {
        IVisualElementScheduledItem Every(long intervalMs);
        IVisualElementScheduledItem Until(Func<bool> stopCondition);
    }

    public interface IVisualElementScheduler
    {
        IVisualElementScheduledItem Execute(Action updateEvent);
    }

    public struct VisualElementStyleSheetSet
    {
        readonly VisualElement m_Element;
        internal VisualElementStyleSheetSet(VisualElement element) { m_Element = element; }
        public void Add(StyleSheet styleSheet) { if (styleSheet != null && !m_Element.m_StyleSheets.Contains(styleSheet)) m_Element.m_StyleSheets.Add(styleSheet); }
    }

    public class VisualElement
    {
        internal readonly List<StyleSheet> m_StyleSheets = new List<StyleSheet>();
        Scheduler m_Scheduler;
        public IVisualElementScheduler schedule { get { return m_Scheduler ?? (m_Scheduler = new Scheduler(this)); } }
        public VisualElementStyleSheetSet styleSheets { get { return new VisualElementStyleSheetSet(this); } }

        sealed class Scheduler : IVisualElementScheduler
        {
            readonly VisualElement m_Element;
            public Scheduler(VisualElement e) { m_Element = e; }
            public IVisualElementScheduledItem Execute(Action updateEvent) { return new ScheduledItem(m_Element, updateEvent); }
        }
    }

    // One scheduled action: runs on the first frame after Execute, then every interval until its stop condition holds.
    sealed class ScheduledItem : IVisualElementScheduledItem
    {
        internal static readonly List<ScheduledItem> all = new List<ScheduledItem>();
        readonly Action m_Action;
        readonly int m_CreatedFrame;
        long m_Start, m_NextRun, m_Interval, m_Duration = -1;
        Func<bool> m_Until;
        bool m_Paused, m_Removed;

        internal ScheduledItem(VisualElement element, Action action)
        {
            this.element = element; m_Action = action;
            m_CreatedFrame = Time.frameCount;
            m_Start = m_NextRun = Now;
            all.Add(this);
        }
        static long Now { get { return (long)Math.Round(Time.s_Unscaled * 1000.0); } }

        public VisualElement element { get; }
        public IVisualElementScheduledItem Every(long intervalMs) { m_Interval = intervalMs; return this; }
        public IVisualElementScheduledItem Until(Func<bool> stopCondition) { m_Until = stopCondition; return this; }

        void Remove() { m_Removed = true; all.Remove(this); }

        internal static void RunDue()
        {
            long now = Now;
            foreach (ScheduledItem it in all.ToArray())
            {
                // Items here run whether or not their element is attached to a panel, unlike
                // Unity, where a VisualElement's scheduled items run only while it is in a panel.
                if (it.m_Removed || it.m_Paused || Time.frameCount <= it.m_CreatedFrame || now < it.m_NextRun) continue;
                try
                {
                    if (it.m_Until != null && it.m_Until()) { it.Remove(); continue; }
                    it.m_Action?.Invoke();
                }
                catch (Exception e) { Debug.LogException(e); }
                if (it.m_Interval > 0 && (it.m_Duration < 0 || now - it.m_Start < it.m_Duration)) it.m_NextRun = now + it.m_Interval;
                else it.Remove();
            }
        }
    }
}
