/*
 * Provides extension and static helpers grouped by region. These cover rigidbody velocity resets,
 * float rounding, null-checked delegate calls, child search and destruction under a transform,
 * layer assignment, canvas and RectTransform coordinates, string quoting and unescaping, relative
 * URI paths and matrix point transforms. The methods are independent except where one overload
 * forwards to another. For example, the name-filtered destroy calls fall back to the unfiltered
 * ones on an empty name, and the Transform SetLayer overloads call the GameObject ones.
 * Destruction goes through GameObjectHelper, and its result decides whether a loop index moves on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UIElements;

namespace TordeRel
{
    public static class ExtensionMethods
    {
        #region Physics

        /// <summary>
        /// Sets isKinematic first, then zeroes linear and angular velocity, so the body does not
        /// carry motion from before the switch.
        /// </summary>
        public static void SetKinematicResetVelocities(this Rigidbody2D rb, bool kinematic)
        {
            rb.isKinematic = kinematic;

            ResetVelocities(rb);
        }

        public static void SetKinematicResetVelocities(this Rigidbody rb, bool kinematic)
        {
            rb.isKinematic = kinematic;

            ResetVelocities(rb);
        }

        public static void ResetVelocities(this Rigidbody2D rb)
        {
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
        }

        public static void ResetVelocities(this Rigidbody rb)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }

        #endregion

        #region Numbers

        /// <summary>
        /// Rounds through an int: 1.236 × 100 = 123.6 rounds to 124, giving 1.24. Mathf.RoundToInt
        /// sends halves to the even integer, so 0.125 becomes 12.5, then 12, then 0.12.
        /// </summary>
        public static float To2Decimal(this float val)
        {
            return Mathf.RoundToInt(val * 100) / 100f;
        }

        public static float To3Decimal(this float val)
        {
            return Mathf.RoundToInt(val * 1000) / 1000f;
        }

        public enum ROUNDING { UP, DOWN, CLOSEST };

        /// <summary>
        /// Divides by multiple, rounds the quotient in the chosen direction, then multiplies back.
        /// For 17 with multiple 5, the quotient is 3.4, so DOWN gives 15, UP gives 20 and CLOSEST
        /// gives 15.
        /// </summary>
        public static float ToNearestMultiple(this float f, int multiple, ROUNDING roundTowards = ROUNDING.CLOSEST)
        {
            f /= multiple;

            switch (roundTowards)
            {
                case ROUNDING.DOWN:
                    f = Mathf.Floor(f);
                    break;
                case ROUNDING.UP:
                    f = Mathf.Ceil(f);
                    break;
                case ROUNDING.CLOSEST:
                // Any enum value other than UP or DOWN is treated as CLOSEST.
                default:
                    f = Mathf.Round(f);
                    break;
            }

            return f * multiple;
        }

        public static float ToNearestMultiple(this float f, float multiple, ROUNDING roundTowards = ROUNDING.CLOSEST)
        {
            // Both values are scaled by 100 and rounded to whole numbers through ToString("f0")
            // and float.Parse, so the division works on hundredths. For 0.37 with multiple 0.25,
            // this is 37 / 25 = 1.48, which rounds to 1, and 1 × 25 / 100 gives 0.25. Any
            // precision finer than 0.01 in either input is dropped.
            f = float.Parse((f * 100).ToString("f0"));
            multiple = float.Parse((multiple * 100).ToString("f0"));

            f /= multiple;

            switch (roundTowards)
            {
                case ROUNDING.DOWN:
                    f = Mathf.Floor(f);
                    break;
                case ROUNDING.UP:
                    f = Mathf.Ceil(f);
                    break;
                case ROUNDING.CLOSEST:
                default:
                    f = Mathf.Round(f);
                    break;
            }

            f = f * multiple;

            return f / 100f;
        }

        #endregion

        #region Delegate

        /// <summary>
        /// Each overload calls the delegate only when it is not null. A multicast delegate runs
        /// every target in its invocation list.
        /// </summary>
        public static void InvokeNullChecked(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void InvokeNullChecked<T>(this Action<T> action, T obj)
        {
            if (action != null)
            {
                action(obj);
            }
        }

        public static void InvokeNullChecked<T, T2>(this Action<T, T2> action, T obj, T2 obj2)
        {
            if (action != null)
            {
                action(obj, obj2);
            }
        }

        public static void InvokeNullChecked<T, T2, T3>(this Action<T, T2, T3> action, T obj, T2 obj2, T3 obj3)
        {
            if (action != null)
            {
                action(obj, obj2, obj3);
            }
        }

        public static void InvokeNullChecked<T, T2, T3, T4>(this Action<T, T2, T3, T4> action, T obj, T2 obj2, T3 obj3, T4 obj4)
        {
            if (action != null)
            {
                action(obj, obj2, obj3, obj4);
            }
        }

        /// <summary>
        /// A null Func returns default(T), for example 0 for int or null for a class.
        /// </summary>
        public static T InvokeNullChecked<T>(this Func<T> func)
        {
            if (func == null) return default;

            return func();
        }

        /// <summary>
        /// The type parameters are declared as &lt;T2, T&gt;, so T2 is the argument type and T the
        /// result type, matching Func's own order.
        /// </summary>
        public static T InvokeNullChecked<T2, T>(this Func<T2, T> func, T2 arg0)
        {
            if (func == null) return default;

            return func(arg0);
        }

        #endregion

        #region Math

        /// <summary>
        /// The result is not clamped to 0..1. For min 10, max 20 and value 25, it returns 1.5, and
        /// equal min and max give infinity or NaN from the float division.
        /// </summary>
        public static float InverseLerp(float min, float max, float value)
        {
            return (value - min) / (max - min);
        }

        #endregion

        #region Lists

        /// <summary>
        /// The index of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> match)
        {
            // Calls match on items in order and stops at the first true result, so match is not
            // called for later items.
            for (int i = 0; i < list.Count; i++)
            {
                if (match(list[i])) return i;
            }
            return -1;
        }

        #endregion

        #region Transform

        public static void DestroyChildren(this Transform transform, string name)
        {
            // A null or empty name means every child is destroyed.
            if(string.IsNullOrEmpty(name))
            {
                transform.DestroyChildren();
                return;
            }

            for (int i = 0; i < transform.childCount;)
            {
                var child = transform.GetChild(i);
                if (child.name != name)
                {
                    ++i;
                    continue;
                }

                // The index advances only past children that do not match, or when
                // GameObjectHelper.Destroy returns false. When it returns true, the index stays
                // put, so the next pass reads the child at that index and childCount again.
                if(!GameObjectHelper.Destroy(child.gameObject))
                {
                    ++i;
                }
            }
        }

        public static void DestroyChildren(this Transform transform)
        {
            for (int i = 0; i < transform.childCount;)
            {
                // Applies the same rule to every child: the index moves on only when Destroy
                // returns false.
                if (!GameObjectHelper.Destroy(transform.GetChild(i).gameObject))
                {
                    ++i;
                }
            }
        }

        public static void DestroyChildrenImmediate(this Transform transform, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                transform.DestroyChildrenImmediate();
                return;
            }

            for (int i = 0; i < transform.childCount;)
            {
                var child = transform.GetChild(i);
                if (child.name != name)
                {
                    ++i;
                    continue;
                }

                // The index never advances after DestroyImmediate, so the loop relies on the
                // destroyed child leaving the hierarchy and the next sibling moving into index i.
                GameObjectHelper.DestroyImmediate(child.gameObject);
            }
        }

        public static void DestroyChildrenImmediate(this Transform transform)
        {
            for (int i = 0; i < transform.childCount;)
            {
                // Keeps destroying whatever child is at index 0 until childCount reaches 0.
                GameObjectHelper.DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }

        #endregion

        #region Canvas

        public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null, RectTransform canvas_rect = null)
        {
            if (camera == null)
            {
                camera = UnityEngine.Camera.main;
            }

            // Viewport coordinates run 0 to 1 from the bottom-left of the camera view. If camera
            // is null, Camera.main is used.
            var viewport_position = camera.WorldToViewportPoint(world_position);

            if (canvas_rect == null)
            {
                canvas_rect = canvas.GetComponent<RectTransform>();
            }

            // Scales the viewport point by the canvas rect size, so the result is measured from
            // the canvas's bottom-left corner in canvas units. On a 1920×1080 canvas, viewport
            // (0.5, 0.25) becomes (960, 270). The viewport z is ignored, so points behind the
            // camera still give a value.
            return new Vector2(viewport_position.x * canvas_rect.rect.width, viewport_position.y * canvas_rect.rect.height);
        }
        #endregion

        #region Dictionary

        public static void AddInt<T>(this Dictionary<T, int> dictionary, T key, int value)
        {
            // Adds to the stored total or inserts value for a new key, so adding 2 and then 3 to
            // the same key leaves 5.
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] += value;
            }
            else
            {
                dictionary.Add(key, value);
            }
        }

        #endregion

        #region Transform

        public static void Reset(this Transform transform)
        {
            // Uses local values, so the transform sits at its parent's origin with no rotation and
            // unit scale.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static Vector2 TransformPoint(this RectTransform from, Vector2 point_CS)
        {
            // Offsets point_CS by the rect's lower-left corner as returned by
            // RectTransformToScreenSpace.
            return from.RectTransformToScreenSpace().position + point_CS;
        }

        public static Vector2 InverseTransformPoint(this RectTransform to, Vector2 point_SS, Camera cam = null)
        {
            // cam is left null for a Screen Space - Overlay canvas. The result is in the rect's
            // local space, around its pivot.
            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(to, point_SS, cam, out Vector2 pos);
            return pos;
        }

        public static Rect RectTransformToScreenSpace(this RectTransform transform)
        {
            var corners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order,
            // so corners 0 and 2 give the position and size. These are world coordinates, which
            // equal screen pixels on a Screen Space - Overlay canvas.
            transform.GetWorldCorners(corners);

            return new Rect(corners[0], corners[2] - corners[0]);
        }

        public static Vector2 TransformPoint(RectTransform from, RectTransform to, Camera cam = null)
        {

            var pivot_rectFrom = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin, from.rect.height * from.pivot.y + from.rect.yMin);

            // Projects from's world position to screen space, then adds from's pivot offset
            // measured from its rect minimum. It converts the sum into to's local space and
            // subtracts to's matching pivot offset.
            var point_SS = UnityEngine.RectTransformUtility.WorldToScreenPoint(cam, from.position);

            point_SS += pivot_rectFrom;

            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(to, point_SS, cam, out Vector2 point_CS);

            var pivot_rectTo = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin, to.rect.height * to.pivot.y + to.rect.yMin);

            return point_CS - pivot_rectTo;
        }

        public static void Place(this Transform transform, Transform otherTransform)
        {
            // Copies world position and rotation but local scale, so the copied scale looks the
            // same only when both parents have the same world scale.
            transform.position = otherTransform.position;
            transform.rotation = otherTransform.rotation;
            transform.localScale = otherTransform.localScale;
        }

        #endregion

        #region GameObject

        public static T GetComponentInParent_Active<T>(this GameObject gameObject)
        {
            // Passing true includes inactive parents. Returns the first component Unity lists, or
            // default when there is none.
            var components = gameObject.GetComponentsInParent<T>(true);
            if (components.Length == 0) return default;

            return components[0];
        }

        #endregion

        #region Component

        public static T GetComponentInParent<T>(this Component c, bool includeInactive)
            where T : Component
        {
            if (!includeInactive)
            {
                // With includeInactive false, this defers to Unity's own lookup.
                return c.GetComponentInParent<T>();
            }

            // Walks from c's own transform up through each parent and returns the first component
            // found. GetComponent also finds components on inactive objects.
            for (Transform transform = c.transform; transform != null; transform = transform.parent)
            {
                var component = transform.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }

        #endregion

        #region Layer

        public static void SetLayer(this Transform transform, int layer, bool recursively = false)
        {
            transform.gameObject.SetLayer(layer, recursively);
        }

        public static void SetLayer(this GameObject gameObject, int layer, bool recursively = false)
        {
            // A null or destroyed GameObject is ignored, since Unity's == treats destroyed objects
            // as null.
            if (gameObject == null) return;

            if (recursively)
            {
                // GetComponentsInChildren with true returns the object's own Transform plus every
                // descendant, including inactive ones.
                foreach (var transform in gameObject.GetComponentsInChildren<Transform>(true))
                {
                    transform.gameObject.layer = layer;
                }
            }
            else
            {
                gameObject.layer = layer;
            }
        }

        public static void SetLayer(this Transform transform, string layer, bool recursively = false)
        {
            transform.gameObject.SetLayer(layer, recursively);
        }

        public static void SetLayer(this GameObject gameObject, string layerName, bool recursively = false)
        {
            if (gameObject == null) return;

            int layer = LayerMask.NameToLayer(layerName);
            // NameToLayer returns -1 for a layer name that does not exist, and then nothing
            // changes.
            if (layer == -1) return;

            gameObject.SetLayer(layer, recursively);
        }

        #endregion

        #region Transform

        public static Transform FindChild(this Transform transform, string childName, bool recursive)
        {
            return transform.Find(childName, recursive);
        }

        /// <summary>
        /// Searches depth first: each child is tested, then its subtree is searched before the next
        /// sibling, so a nested match under an earlier child beats a later sibling. A call with
        /// only a name binds to Unity's instance Transform.Find, which takes a path, and not to
        /// this method.
        /// </summary>
        public static Transform Find(this Transform transform, string childName, bool recursively = false)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                var child = transform.GetChild(i);
                if (child.name == childName)
                {
                    return child;
                }

                if (recursively)
                {
                    child = child.Find(childName, recursively);
                    if (child != null)
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        public static Transform FindContains(this Transform transform, string childName, bool recursively = false)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                var child = transform.GetChild(i);
                // string.Contains compares ordinally and is case-sensitive. An empty childName
                // matches the first child.
                if(child.name.Contains(childName))
                {
                    return child;
                }

                if (recursively)
                {
                    child = child.FindContains(childName, recursively);
                    if (child != null)
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns matches in pre-order: a child, then its matching descendants, then the next
        /// sibling. Each recursion level allocates its own list.
        /// </summary>
        public static List<Transform> FindAll(this Transform transform, string childName, bool recursively = false)
        {
            var results = new List<Transform>();
            for (int i = 0; i < transform.childCount; ++i)
            {
                var child = transform.GetChild(i);
                if (child.name == childName)
                {
                    results.Add(child);
                }

                if (recursively)
                {
                    results.AddRange(child.FindAll(childName, recursively));
                }
            }

            return results;
        }

        /// <summary>
        /// Appends into the caller's list without clearing it, and avoids allocating a list at each
        /// level.
        /// </summary>
        public static void FindAll(this Transform transform, string childName, List<Transform> results, bool recursively = false)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                var child = transform.GetChild(i);
                if (child.name == childName)
                {
                    results.Add(child);
                }

                if (recursively)
                {
                    FindAll(child, childName, results, recursively);
                }
            }
        }
        #endregion

        #region Vector

        public static Vector2 Abs(this Vector2 v)
        {
            return new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y));
        }
        public static Vector3 Abs(this Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }

        #endregion

        #region UnityWebRequest

        /// <summary>
        /// Lets code await a UnityWebRequestAsyncOperation directly, because await looks for a
        /// GetAwaiter method, and an extension method satisfies that.
        /// </summary>
        public static UnityWebRequestAwaiter GetAwaiter(this UnityEngine.Networking.UnityWebRequestAsyncOperation asyncOp)
        {
            return new UnityWebRequestAwaiter(asyncOp);
        }

        #endregion


        #region Enumerable

        public static bool ContainsOnly<T>(this IEnumerable<T> enumerable, T match)
        {
            foreach (var item in enumerable)
            {
                // An empty sequence returns true. A null item of a reference type throws when
                // Equals is called on it.
                if (!item.Equals(match)) return false;
            }

            return true;
        }

        #endregion

        #region Vector2

        public static float Cross(this Vector2 value1, Vector2 value2)
        {
            // Returns the z part of the 3D cross product with both z values set to 0. It is
            // positive when value2 lies counterclockwise of value1, for example (1,0)×(0,1) = 1.
            return value1.x * value2.y - value1.y * value2.x;
        }

        #endregion

        #region Uri

        public static string GetRelativePath(this string absoluteUri, string absoluteReferenceDirectory)
        {
            // format reference directory to end with '/'
            if (!absoluteReferenceDirectory.EndsWith("/"))
                absoluteReferenceDirectory += "/";

            // replace double slashes with single slashes
            absoluteUri = absoluteUri.Replace("//", "/");
            absoluteReferenceDirectory = absoluteReferenceDirectory.Replace("//", "/");

            // convert absolute uris to Uri objects
            Uri uri = new Uri(absoluteUri, UriKind.Absolute);
            Uri referenceDirectoryUri = new Uri(absoluteReferenceDirectory, UriKind.Absolute);

            // return a relative path with the reference directory path removed
            string relativeUri = referenceDirectoryUri.MakeRelativeUri(uri).ToString();
            return Uri.UnescapeDataString(relativeUri); // convert %20 to spaces
        }

        #endregion


        #region LayerMask
        public static bool ContainsLayer(this LayerMask layerMask, int layer)
        {
            // OR-ing in the layer's bit leaves the mask unchanged only when that bit is already
            // set. Mask 0b0101 with layer 2 stays the same, so the result is true; with layer 1 it
            // becomes 0b0111, so the result is false.
            return layerMask == (layerMask | (1 << layer));
        }
        #endregion

        #region VisualElement
        public static void AddCSBasicStyleSheet(this VisualElement visualElement)
        {
            try
            {
                // Loads a StyleSheet named CSBasicStyles from a Resources folder. Any exception
                // from the load or the add is logged instead of thrown.
                var csBasicStyle = Resources.Load<StyleSheet>("CSBasicStyles");
                visualElement.styleSheets.Add(csBasicStyle);
            }
            catch (Exception e)
            {
                Debug.LogError($"Error adding CSBasicStyles to visualElement: {e}");
            }
        }
        #endregion


        #region String

        /// <summary>
        /// The value in double quotes, for log lines.
        /// </summary>
        public static string Quoted<T>(this T value)
        {
            // A null value concatenates as an empty string, so the result is two quote marks.
            return "\"" + value + "\"";
        }

        /// <summary>
        /// Turns the escape sequences \n, \t, \r, \" and \\ written in a text into their
        /// characters. Other backslashes stay; null stays null.
        /// </summary>
        public static string Unescape(this string text)
        {
            // Returns the same string instance when there is nothing to unescape, so no copy is
            // made.
            if (text == null || text.IndexOf('\\') < 0) return text;

            var builder = new System.Text.StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                // A backslash followed by any other character, or at the very end, falls out of
                // the switch and is kept. For example, \q stays \q. An escaped pair is consumed
                // before the next check, so backslash-backslash-n becomes a backslash followed by
                // n.
                if (c == '\\' && i + 1 < text.Length)
                {
                    switch (text[i + 1])
                    {
                        case 'n': builder.Append('\n'); i++; continue;
                        case 't': builder.Append('\t'); i++; continue;
                        case 'r': builder.Append('\r'); i++; continue;
                        case '"': builder.Append('"'); i++; continue;
                        case '\\': builder.Append('\\'); i++; continue;
                    }
                }
                builder.Append(c);
            }
            return builder.ToString();
        }

        #endregion

        #region GameObject

        /// <summary>
        /// Components of type T (also an interface) on the object and all its descendants.
        /// </summary>
        public static IEnumerable<T> FindComponentsRecursive<T>(this GameObject gameObject, bool includeInactive = false)
        {
            // With includeInactive false, components on inactive objects are skipped. The object's
            // own components are included.
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        #endregion

        #region matrix
        public static Vector2 TransformPoint(this Vector2 localVector, Matrix4x4 L2W_TRS) // Local to world
        {
            // Sets w to 1 so the matrix's translation applies. The Vector2 overloads set z to 0
            // and drop the resulting z.
            return L2W_TRS * new Vector4(localVector.x, localVector.y, 0, 1);
        }

        public static Vector3 TransformPoint(this Vector3 localVector, Matrix4x4 L2W_TRS) // Local to world
        {
            return L2W_TRS * new Vector4(localVector.x, localVector.y, localVector.z, 1);
        }

        public static Vector2 InverseTransformPoint(this Vector2 worldVector, Matrix4x4 L2W_TRS) // World to Local
        {
            // Computes the matrix inverse again on every call.
            return L2W_TRS.inverse * new Vector4(worldVector.x, worldVector.y, 0, 1);
        }

        public static Vector3 InverseTransformPoint(this Vector3 worldVector, Matrix4x4 L2W_TRS) // World to Local
        {
            return L2W_TRS.inverse * new Vector4(worldVector.x, worldVector.y, worldVector.z, 1);
        }
        #endregion
    }
}
