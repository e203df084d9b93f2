/*
 * Exercises Poolable, which hands out copies of a prefab and takes released ones back under a pool
 * transform returned by _GetPool. The pool's child count is the number of idle copies. Prefab
 * builds the prefab inactive, sets its private pool fields by SetField and only then activates it,
 * so Poolable sets up with those values. With poolSize 0, released copies are kept, as the first
 * test shows. Identity is checked with Unity's ==, under which a destroyed object equals null.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PoolingTests : WorldTest
{
    /// <summary>
    /// Records pooling messages in a static list shared by all instances, so a test that reads it
    /// clears it first.
    /// </summary>
    public class PoolMessages : MonoBehaviour
    {
        public static readonly List<string> Received = new List<string>();

        void OnPoolableActivated() { Received.Add("activated"); }

        void OnPoolableDeactivated() { Received.Add("deactivated"); }
    }

    private static GameObject Prefab(int poolSize, int preloadCount, bool sendPoolingMessages = false)
    {
        var prefab = new GameObject("Prefab");
        prefab.SetActive(false);
        var poolable = prefab.AddComponent<Poolable>();
        SetField(poolable, "poolSize", poolSize);
        SetField(poolable, "preloadCount", preloadCount);
        SetField(poolable, "sendPoolingMessages", sendPoolingMessages);
        prefab.AddComponent<PoolMessages>();
        prefab.SetActive(true);
        return prefab;
    }

    private static Transform PoolOf(GameObject prefab)
    {
        return Poolable._GetPool(prefab.GetComponent<Poolable>());
    }

    [Fact]
    public void DestroyedCopiesAreReused()
    {
        var prefab = Prefab(0, 0);
        var first = Poolable.Instantiate(prefab);
        var second = Poolable.Instantiate(prefab);
        Assert.NotSame(first, second);
        Assert.True(first.GetComponent<Poolable>().isPooledInstance);
        Assert.True(first.activeSelf);

        // Destroy deactivates the copy at once, but it moves under the pool only after a frame.
        Poolable.Destroy(first);
        Assert.False(first.activeSelf);
        Host.Frame();
        Assert.Same(PoolOf(prefab), first.transform.parent);
        Assert.False(first == null);

        var again = Poolable.Instantiate(prefab);
        Assert.Same(first, again);
        Assert.True(again.activeSelf);
        Assert.Null(again.transform.parent);
    }

    [Fact]
    public void PreloadTopsThePoolUpAndAFullPoolDropsTheNewestCopy()
    {
        // Preload fills the pool to preloadCount even above poolSize. Releasing all three copies
        // keeps two, and the one with the highest serial number is destroyed after a frame.
        var prefab = Prefab(2, 3);
        Poolable.Preload(prefab);
        Assert.Equal(3, PoolOf(prefab).childCount);

        var copies = new[] { Poolable.Instantiate(prefab), Poolable.Instantiate(prefab), Poolable.Instantiate(prefab) };
        Assert.Equal(0, PoolOf(prefab).childCount);
        var serials = new List<int>();
        foreach (var copy in copies) serials.Add(copy.GetComponent<Poolable>().serialNumber);
        // Serials 4, 5 and 6, for example, give a maximum of 6 and pick the third copy.
        var newest = copies[serials.IndexOf(Mathf.Max(serials[0], Mathf.Max(serials[1], serials[2])))];

        foreach (var copy in copies) Poolable.DestroyImmediate(copy);
        Host.Frame();
        Assert.Equal(2, PoolOf(prefab).childCount);
        Assert.True(newest == null);
    }

    [Fact]
    public void AReusedCopyTakesTheRequestedPlace()
    {
        var prefab = Prefab(0, 0);
        var copy = Poolable.Instantiate(prefab, new Vector3(1, 2, 3), Quaternion.identity);
        Poolable.DestroyImmediate(copy);

        var again = Poolable.Instantiate(prefab, new Vector3(4, 5, 6), Quaternion.Euler(0, 90, 0));
        Assert.Same(copy, again);
        Assert.Equal(new Vector3(4, 5, 6), again.transform.position);
        Assert.Equal(Quaternion.Euler(0, 90, 0), again.transform.rotation);
    }

    [Fact]
    public void ACopyDroppedFromAFullPoolIsNotHandedOutAgain()
    {
        var prefab = Prefab(1, 0);
        var older = Poolable.Instantiate(prefab);
        var newer = Poolable.Instantiate(prefab);
        Poolable.DestroyImmediate(newer);
        Poolable.DestroyImmediate(older);
        Assert.Equal(1, PoolOf(prefab).childCount);

        Poolable.Instantiate(prefab);
        // The first call takes the one pooled copy, so this copy comes from elsewhere. It is still
        // alive after a frame, so it is not the copy dropped at release.
        var second = Poolable.Instantiate(prefab);
        Host.Frame();
        Assert.False(second == null);
    }

    [Fact]
    public void ReuseAndReleaseSendThePoolingMessages()
    {
        PoolMessages.Received.Clear();
        var prefab = Prefab(0, 0, true);
        var copy = Poolable.Instantiate(prefab);
        Poolable.DestroyImmediate(copy);
        Poolable.Instantiate(prefab);

        // Only the release and the reuse send a message; the first hand-out of a new copy sends
        // none.
        Assert.Equal(new[] { "deactivated", "activated" }, PoolMessages.Received);
    }

    [Fact]
    public void AReleasedCopyInvalidatesItsReference()
    {
        var prefab = Prefab(0, 0);
        var copy = Poolable.Instantiate(prefab);
        // Converted from the Transform, the reference equals it while the copy is out, and it
        // reads as null once the copy is released, though the object lives on in the pool.
        Poolable.Reference<Transform> reference = copy.transform;
        Assert.True(copy.transform == reference);

        Poolable.DestroyImmediate(copy);
        Assert.True((Transform)reference == null);
    }

    [Fact]
    public void PrefabShadowExpandsAPooledCopyAndCollapsesItBack()
    {
        var prefab = Prefab(0, 0);
        var parent = new GameObject("Parent").transform;
        var shadowObject = new GameObject("Shadow");
        shadowObject.SetActive(false);
        shadowObject.transform.SetParent(parent);
        var shadow = shadowObject.AddComponent<PrefabShadow>();
        shadow.prefab = prefab;
        shadowObject.SetActive(true);

        // Activating the shadow expands it: a pooled copy takes the shadow's name and sits under
        // the shadow's parent.
        var instance = shadow.instance;
        Assert.True(shadow.isExpanded);
        Assert.Equal("Shadow", instance.name);
        Assert.Same(parent, instance.transform.parent);
        Assert.True(instance.activeSelf);

        // Released from outside: the shadow notices through its pooled reference and expands anew.
        Poolable.DestroyImmediate(instance);
        shadow.Expand();
        Assert.True(shadow.instance.activeSelf);
        Assert.Same(parent, shadow.instance.transform.parent);

        shadow.Collapse();
        Assert.False(shadow.isExpanded);
        Assert.Same(PoolOf(prefab), instance.transform.parent);
    }
}
