/*
 * On every OnGUI call, goes through each MonoBehaviour that FindObjectsOfType returns and finds by
 * reflection which of its members carry the cheat attributes. It then lays them out top to bottom
 * in a fixed-width column near the right edge of the screen, through a Cursor that hands out one
 * rectangle per line. Reflection results are cached per type in a static dictionary, so each
 * type's members are scanned only once per run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace TordeRel.CheatGui
{
    /// <summary>
    /// Immediate-mode debug panel, drawn while the component is enabled. For every running
    /// behaviour whose class marks members for it, it shows a heading, each
    /// [CheatGuiDisplayable] field or property as "name: value", each [CheatGuiInvokable] method
    /// as a button that calls it, and each [CheatGuiCustomContent] method's own lines.
    /// </summary>
    public class CheatGui : SingletonMonoBehaviour<CheatGui>
    {
        /// <summary>
        /// Public and static, so every line the panel allocates uses this one height.
        /// </summary>
        public static float lineHeight = 20f;

        /// <summary>
        /// With the 10-pixel inset, the column's left edge is Screen.width minus 410; for example,
        /// 1510 on a screen 1920 wide.
        /// </summary>
        private const float width = 400f;

        private class Members
        {
            public readonly List<MemberInfo> displayables = new List<MemberInfo>();
            public readonly List<MethodInfo> invokables = new List<MethodInfo>();
            public readonly List<MethodInfo> customContents = new List<MethodInfo>();

            /// <summary>
            /// A type with no marked members gets no heading and is skipped.
            /// </summary>
            public bool isEmpty
            {
                get { return displayables.Count == 0 && invokables.Count == 0 && customContents.Count == 0; }
            }
        }

        /// <summary>
        /// Shared by all instances and never cleared.
        /// </summary>
        private static readonly Dictionary<Type, Members> membersByType = new Dictionary<Type, Members>();

        private static Members GetMembers(Type type)
        {
            Members members;
            if (membersByType.TryGetValue(type, out members))
            {
                return members;
            }
            members = new Members();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Private members of base classes are only seen from their own class.
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // DeclaredOnly makes each class on the chain add only its own members, so none are
                // counted twice. The loop stops at MonoBehaviour, so Unity's own members are never
                // scanned.
                foreach (var member in t.GetMembers(flags | BindingFlags.DeclaredOnly))
                {
                    // With false as the inherit argument, the attribute must sit on the member as
                    // declared in the class being scanned.
                    if (member.IsDefined(typeof(CheatGuiDisplayableAttribute), false))
                    {
                        members.displayables.Add(member);
                    }
                    var method = member as MethodInfo;
                    if (method == null)
                    {
                        continue;
                    }
                    if (method.IsDefined(typeof(CheatGuiInvokableAttribute), false))
                    {
                        members.invokables.Add(method);
                    }
                    if (method.IsDefined(typeof(CheatGuiCustomContentAttribute), false))
                    {
                        members.customContents.Add(method);
                    }
                }
            }
            membersByType[type] = members;
            return members;
        }

        private static object GetValue(MemberInfo member, object target)
        {
            var field = member as FieldInfo;
            if (field != null)
            {
                return field.GetValue(target);
            }
            // Any member that is not a field is read as a property with no index arguments.
            return ((PropertyInfo)member).GetValue(target, null);
        }

        private void OnGUI()
        {
            // Passed on to custom content, so it can tell the Repaint pass from the input passes.
            var isRenderingPass = Event.current.type == EventType.Repaint;
            // The column begins 10 pixels from the top and right edges and is 20 pixels shorter
            // than the screen.
            var cursor = new Cursor(new Rect(Screen.width - width - 10f, 10f, width, Screen.height - 20f));
            // Unity calls OnGUI once per GUI event, so this search and layout run several times
            // per frame.
            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                var members = GetMembers(behaviour.GetType());
                if (members.isEmpty)
                {
                    continue;
                }
                GUI.Label(cursor.Allocate(lineHeight), string.Format("{0} ({1})", behaviour.name, behaviour.GetType().Name));
                foreach (var member in members.displayables)
                {
                    GUI.Label(cursor.Allocate(lineHeight), string.Format("{0}: {1}", member.Name, GetValue(member, behaviour)));
                }
                foreach (var method in members.invokables)
                {
                    // GUI.Button returns true on the click event, so the method runs once per
                    // click with no arguments.
                    if (GUI.Button(cursor.Allocate(lineHeight), method.Name))
                    {
                        method.Invoke(behaviour, null);
                    }
                }
                foreach (var method in members.customContents)
                {
                    // A custom-content method must take a Cursor and a bool and return the Cursor.
                    // That returned Cursor replaces the one in use, so the lines that follow start
                    // below that method's content.
                    cursor = (Cursor)method.Invoke(behaviour, new object[] { cursor, isRenderingPass });
                }
            }
        }
    }
}
