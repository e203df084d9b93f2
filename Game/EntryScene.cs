using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Marks that the game runs from its entry scene. Once the application has finished its
/// initialization, the application's first scene is loaded.
/// </summary>
public class EntryScene : MonoBehaviour
{
    private static EntryScene current;

    private bool firstSceneLoaded;

    public static bool IsRunningFromEntryScene()
    {
        return current != null;
    }

    void Awake()
    {
        current = this;
    }

    void Update()
    {
        if (firstSceneLoaded) return;

        var application = TordeRel.SingletonInitializationBehaviour<TordeRelApplication>.instance as BridgeConstructorApplication;
        if (application == null || !application.IsInitialized()) return;

        firstSceneLoaded = true;
        SceneManager.LoadScene(application.firstScene);
    }
}
