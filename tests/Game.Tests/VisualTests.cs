/*
 * Builds small scenes from bare GameObjects, runs frames through Host and checks what each visual
 * component did. Objects are made inactive first so that fields can be set before the components
 * start, then activated. The components covered are sprite choice, particle effects, vertex
 * colours, materials, canvas camera, the ghost line and animation-end removal. Warnings are
 * checked in Host.Log.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class VisualTests : WorldTest
{
    /// <summary>
    /// Components added to an inactive object do not get Awake or OnEnable until SetActive(true),
    /// so fields set in between are seen when they start.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void VisualComponentsChooseSpritesSpawnEffectsAndColourMeshes()
    {
        // With a range of 2 inclusive to 5 exclusive, each sprite id must be 2, 3 or 4. Twenty
        // sprites make it likely that more than one id and both signs of scale.z, the mirrored and
        // unmirrored sprites, appear.
        var sprites = Enumerable.Range(0, 20).Select(i =>
        {
            var go = Inactive("Tree");
            var randomizer = go.AddComponent<Tk2dSpriteRandomizer>();
            randomizer.RangeStartIncl = 2;
            randomizer.RangeEndExcl = 5;
            var sprite = go.AddComponent<tk2dSprite>();
            go.SetActive(true);
            return sprite;
        }).ToArray();

        var prefab = Inactive("Sparks");
        prefab.AddComponent<ParticleSystem>();
        var effect = new GameObject("Joint").AddComponent<InstantiateEffect>();
        effect.ParticlePrefab = prefab;
        effect.ParticlePrefab2 = prefab;

        var colored = Inactive("Link");
        // Four vertices, so the colour array checked below has four entries.
        colored.AddComponent<MeshFilter>().mesh.vertices = new Vector3[4];
        colored.AddComponent<tk2dSprite>().color = Color.red;
        colored.AddComponent<setVertexColorsFromSprite>();
        colored.SetActive(true);

        Host.Frame();
        // One frame lets everything start; then each of the two prefabs spawns one child, giving
        // two.
        effect.InstatiateNow();

        Assert.All(sprites, s => Assert.InRange(s.spriteId, 2, 4));
        Assert.True(sprites.Select(s => s.spriteId).Distinct().Count() > 1);
        Assert.Contains(sprites, s => s.scale.z < 0);
        Assert.Contains(sprites, s => s.scale.z > 0);
        Assert.Equal(2, effect.transform.childCount);
        Assert.Equal(new[] { Color.red, Color.red, Color.red, Color.red }, colored.GetComponent<MeshFilter>().mesh.colors);

        colored.GetComponent<tk2dSprite>().color = Color.green;
        // The new colour reaches every vertex within two frames.
        Host.Frames(2);
        // The engine's particle systems draw nothing, so an effect's particles are gone at once.
        Assert.Equal(0, effect.transform.childCount);
        Assert.All(colored.GetComponent<MeshFilter>().mesh.colors, c => Assert.Equal(Color.green, c));
    }

    [Fact]
    public void MaterialsAreSetOnTheirRenderers()
    {
        var background = new Material(Shader.Find("Unlit/Texture")) { name = "Sky" };
        var runtime = new Material(Shader.Find("Sprites/Default")) { name = "Runtime" };
        var level = Inactive("Level");
        new GameObject("Background").AddComponent<MeshRenderer>().transform.SetParent(level.transform);
        level.AddComponent<SetBackgroundMaterial>().background = background;
        // Menu has no Background child, so the component only logs a warning.
        var noChild = Inactive("Menu");
        noChild.AddComponent<SetBackgroundMaterial>().background = background;
        var link = Inactive("Link");
        link.AddComponent<MeshRenderer>();
        link.AddComponent<SetRuntimeMaterial>().runtimeMaterial = runtime;
        level.SetActive(true);
        noChild.SetActive(true);
        link.SetActive(true);
        Host.Frame();

        Assert.Equal("Sky", level.transform.Find("Background").GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal("Runtime", link.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Contains("Warning: No Background child found", Host.Log);
    }

    [Fact]
    public void ACanvasWithoutACameraGetsTheMainCamera()
    {
        // The MainCamera tag is what lets Camera.main return this camera.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        canvas.gameObject.AddComponent<AssignCamera>();
        Host.Frame();

        Assert.Same(camera, canvas.worldCamera);
    }

    [Fact]
    public void GhostlineSpansItsEndsAndScrollsItsTexture()
    {
        var ghost = Inactive("Ghostline");
        ghost.AddComponent<LineRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
        new GameObject("End").transform.SetParent(ghost.transform);
        var line = ghost.AddComponent<GhostlineUV>();
        line.speed = 0.5f;
        ghost.SetActive(true);

        // The End child is placed at the second point with z 0.125.
        line.Set(new Vector3(-4, 0, 0), new Vector3(4, 0, 0));
        Host.Frames(30);

        // Reading material gives the renderer's own instance, whose scale and offset the component
        // changed.
        var material = ghost.GetComponent<LineRenderer>().material;
        Assert.Equal(new Vector3(4, 0, 0.125f), ghost.transform.Find("End").position);
        Assert.Equal(4f, material.mainTextureScale.x, 4);
        // Offset is real time times speed, wrapped to [0, 1). For example, 3.3 s times 0.5 gives
        // 1.65, which becomes 0.65.
        Assert.Equal(Time.realtimeSinceStartup * 0.5f % 1, material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void AnAnimationsEndRemovesItsObjectAndEffectsGoWithTheirObject()
    {
        var explosion = new GameObject("Explosion");
        var sprite = explosion.AddComponent<tk2dAnimatedSprite>();
        explosion.AddComponent<DestroyAfterAnimationCompleted>();
        new GameObject("Still").AddComponent<DestroyAfterAnimationCompleted>();
        var prefab = Inactive("Smoke");
        prefab.AddComponent<ParticleSystem>();
        var effect = new GameObject("Joint").AddComponent<InstantiateEffect>();
        effect.ParticlePrefab = prefab;
        effect.ParticlePrefab2 = prefab;
        Host.Frame();

        // Calls the completion delegate as the animation would at its end.
        sprite.animationCompleteDelegate(sprite, 0);
        effect.InstatiateNow();
        // Disabling the effect's object leaves no particle children after the next frame.
        effect.enabled = false;
        Host.Frame();

        // A destroyed Unity object compares as false.
        Assert.False(explosion);
        Assert.Contains("Warning: Component DestroyAfterAnimationCompleted on object Still used without tk2dAnimatedSprite", Host.Log);
        Assert.Equal(0, effect.transform.childCount);
    }
}
