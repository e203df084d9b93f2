/*
 * Tests of the TordeRel extension methods, each on numbers or objects built in the test itself.
 * Number rounding, null-checked delegates, child search and destruction, layers, vectors, paths,
 * collections and matrix transforms are each checked against hand-worked values. WorldTest gives
 * each test its own world, so objects made here do not carry over.
 */
using System;
using System.Collections.Generic;
using TordeRel;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class ExtensionMethodsTests : WorldTest
{
    [Fact]
    public void NumbersSnapToMultiplesAndDecimals()
    {
        Assert.Equal(15f, 17f.ToNearestMultiple(5, ExtensionMethods.ROUNDING.DOWN));
        Assert.Equal(20f, 17f.ToNearestMultiple(5, ExtensionMethods.ROUNDING.UP));
        // With no rounding mode given, 17 goes to the nearest multiple of 5, which is 15; 0.37
        // goes to 0.25, 0.12 away, rather than 0.5, 0.13 away.
        Assert.Equal(15f, 17f.ToNearestMultiple(5));
        Assert.Equal(0.25f, 0.37f.ToNearestMultiple(0.25f));
        Assert.Equal(0.5f, 0.37f.ToNearestMultiple(0.25f, ExtensionMethods.ROUNDING.UP));
        Assert.Equal(1.23f, 1.2345f.To2Decimal());
        // 1.23456 becomes 1.235, rounded up rather than cut.
        Assert.Equal(1.235f, 1.23456f.To3Decimal());
        // (5 - 2) / (6 - 2) = 0.75.
        Assert.Equal(0.75f, ExtensionMethods.InverseLerp(2, 6, 5));
    }

    [Fact]
    public void NullDelegatesAreSkipped()
    {
        Action action = null;
        Func<int> func = null;
        Func<int, string> map = null;
        var calls = 0;

        action.InvokeNullChecked();
        // A null delegate gives the return type's default: 0 for int, null for string.
        Assert.Equal(0, func.InvokeNullChecked());
        Assert.Null(map.InvokeNullChecked(1));
        ((Action<int, int>)((a, b) => calls += a + b)).InvokeNullChecked(2, 3);
        Assert.Equal(5, calls);
        Assert.Equal(4, ((Func<int>)(() => 4)).InvokeNullChecked());
    }

    [Fact]
    public void ChildrenAreFoundAndDestroyedByName()
    {
        var root = new GameObject("root").transform;
        var a = new GameObject("a").transform;
        var b = new GameObject("b").transform;
        var deep = new GameObject("b").transform;
        var other = new GameObject("c").transform;
        a.SetParent(root);
        b.SetParent(root);
        other.SetParent(root);
        deep.SetParent(a);

        // The recursive search returns the nested "b" under a before the direct child b, since a
        // comes first.
        Assert.Same(deep, root.Find("b", true));
        Assert.Same(b, root.Find("b"));
        Assert.Null(root.Find("missing", true));
        Assert.Same(other, root.FindContains("c"));
        Assert.Equal(2, root.FindAll("b", true).Count);

        // The child count drops at once, but b only reads as destroyed after Host.Frame, because
        // Destroy waits for the end of the frame.
        root.DestroyChildren("b");
        Assert.Equal(2, root.childCount);
        root.DestroyChildrenImmediate("c");
        Assert.Equal(1, root.childCount);
        Assert.True(other == null);
        // Destroying a also destroys deep beneath it.
        root.DestroyChildrenImmediate();
        Assert.Equal(0, root.childCount);
        Assert.True(deep == null);
        Host.Frame();
        Assert.True(b == null);
    }

    [Fact]
    public void LayersAreSetByNumberAndByName()
    {
        var parent = new GameObject("parent");
        var child = new GameObject("child");
        child.transform.SetParent(parent.transform);
        child.SetActive(false);

        // Water is layer 4. The recursive call also sets the inactive child, and an unknown layer
        // name leaves both layers unchanged.
        parent.SetLayer("Water", true);
        Assert.Equal(4, parent.layer);
        Assert.Equal(4, child.layer);
        parent.SetLayer("No such layer", true);
        Assert.Equal(4, child.layer);
        // Without the recursive flag only the parent changes.
        parent.transform.SetLayer(5);
        Assert.Equal(5, parent.layer);
        Assert.Equal(4, child.layer);
        // ContainsLayer tests the layer's bit in the mask.
        Assert.True(((LayerMask)(1 << 4)).ContainsLayer(4));
        Assert.False(((LayerMask)(1 << 4)).ContainsLayer(5));
    }

    [Fact]
    public void VectorsPathsAndCollections()
    {
        // The 2D cross is x1·y2 − y1·x2, so right × up = 1 and up × right = −1.
        Assert.Equal(1f, Vector2.right.Cross(Vector2.up));
        Assert.Equal(-1f, Vector2.up.Cross(Vector2.right));
        Assert.Equal(new Vector3(1, 2, 3), new Vector3(-1, 2, -3).Abs());
        // The base path and the slash after it are stripped.
        Assert.Equal("b/c d.txt", "/a/b/c d.txt".GetRelativePath("/a"));
        Assert.True(new[] { 2, 2 }.ContainsOnly(2));
        Assert.False(new[] { 2, 3 }.ContainsOnly(2));

        var counts = new Dictionary<string, int>();
        counts.AddInt("x", 2);
        counts.AddInt("x", 3);
        Assert.Equal(5, counts["x"]);
    }

    [Fact]
    public void PointsTransformThroughAMatrixAndBack()
    {
        // Trace: (1, 0, 0) is scaled to (2, 0, 0), turned 90° about z to (0, 2, 0) and moved by
        // (1, 2, 3) to (1, 4, 3). The 2D point (0, 1) gives (0, 2), then (−2, 0), then (−1, 2).
        var matrix = Matrix4x4.TRS(new Vector3(1, 2, 3), Quaternion.Euler(0, 0, 90), new Vector3(2, 2, 2));

        var world = new Vector3(1, 0, 0).TransformPoint(matrix);
        Assert.True(Vector3.Distance(new Vector3(1, 4, 3), world) < 1e-4f);
        Assert.True(Vector3.Distance(new Vector3(1, 0, 0), world.InverseTransformPoint(matrix)) < 1e-4f);

        var world2 = new Vector2(0, 1).TransformPoint(matrix);
        Assert.True(Vector2.Distance(new Vector2(-1, 2), world2) < 1e-4f);
        Assert.True(Vector2.Distance(new Vector2(0, 1), world2.InverseTransformPoint(matrix)) < 1e-4f);
    }
}
