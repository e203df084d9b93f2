/*
 * Loads a target scene in two steps, first a loading scene and then the target, from a coroutine
 * on a singleton that survives scene loads. SecondSceneLoadedEvent is raised once the target has
 * loaded. The Go methods name fixed pairs of scenes.
 */
using System;
using System.Collections;
using TordeRel;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes through a loading scene. It lives across scene loads.
/// </summary>
public class ScreenController : SingletonMonoBehaviour<ScreenController>
{
    /// <summary>
    /// Raised once the scene after the loading scene is loaded.
    /// </summary>
    public event EventHandler SecondSceneLoadedEvent;

    public string previousScene { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // The coroutine runs on this object, so if the first load destroyed it, the second load
        // would never start.
        DontDestroyOnLoad(gameObject);
    }

    public void LoadSceneWithLoadingScene(string loadingScene, string scene)
    {
        // The name is recorded when the call is made, before either load begins.
        previousScene = SceneManager.GetActiveScene().name;
        StartCoroutine(LoadScenes(loadingScene, scene));
    }

    public void GoToStartMenu()
    {
        LoadSceneWithLoadingScene("MenuLoadingScreen", "StartMenu");
    }

    public void GoToWorldMap()
    {
        LoadSceneWithLoadingScene("MenuLoadingScreen", "WorldMap");
    }

    public void GoToDlc1SplashScreen()
    {
        LoadSceneWithLoadingScene("MenuLoadingScreen", "Dlc1SplashScreen");
    }

    private IEnumerator LoadScenes(string loadingScene, string scene)
    {
        yield return SceneManager.LoadSceneAsync(loadingScene);
        yield return SceneManager.LoadSceneAsync(scene);
        // Raised only after both loads have completed in order.
        SecondSceneLoadedEvent?.Invoke(this, EventArgs.Empty);
    }
}
