/*
 * Runs the platform glue components on the host without any device and reads their effect from
 * host log lines, the active scene and whether objects still exist; a destroyed Unity object
 * compares as false. The cloud dialog tests give the handler a bare GameObject as its prefab. Each
 * dialog shown is therefore a clone that Dialogs can count by name. The tests then apply a
 * decision either before or after the game has started.
 */
using System.Linq;
using CSFileSystem;
using TordeRel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;
using Decision = CSFileSystem.iCloudFileSystemHandler.DialogInfo.Decision;

public class PlatformTests : WorldTest
{
    private static GameiCloudDialogEventHandler CloudDialogHandler(GameObject on)
    {
        var handler = on.AddComponent<GameiCloudDialogEventHandler>();
        handler.dialogPrefab = new GameObject("iCloudDialog");
        return handler;
    }

    private static int Dialogs()
    {
        return Object.FindObjectsOfType<GameObject>().Count(go => go.name == "iCloudDialog(Clone)");
    }

    [Fact]
    public void PushRegistrationReportsItsFailureAndNothingThrows()
    {
        var go = new GameObject("Push");
        // The object stays inactive while the app code is set, so the component's Awake on
        // activation already sees it.
        go.SetActive(false);
        var notificator = go.AddComponent<TorderelPushwooshNotificator>();
        notificator.pushwooshAppCode = "ABCDE-12345";
        go.SetActive(true);
        // Two frames give the registration its try, and deactivating stops the component for the
        // rest of the test.
        Host.Frames(2);
        go.SetActive(false);

        Assert.Contains("Enable Pushwoosh with AppID ABCDE-12345", Host.Log);
        Assert.Contains("Error ocurred while registering to push notifications: \n" + Pushwoosh.NoPushService, Host.Log);
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error:") || line.StartsWith("Received push"));
    }

    [Fact]
    public void TheCloudDialogsDecisionReinitializesTheGame()
    {
        Launcher.Start();
        Host.Frames(60);
        var application = SingletonInitializationBehaviour<TordeRelApplication>.instance;
        CloudDialogHandler(application.gameObject);
        iCloudFileSystemHandler.ShowDialog();
        Assert.Equal(1, Dialogs());
        // The profile is marked unloaded, so the reinitialization after the decision has to load
        // it again for the later assertion to pass.
        SetField(SingletonInitializationBehaviour<PlayerProfile>.instance, "persistentProfileLoaded", false);
        var progress = 0f;
        SingletonMonoBehaviour<ShaderReferences>.Instance.ProgressChanged += p => progress = p;

        // Keep goes back to the loading scene, ends at progress 1 and closes the dialog, while the
        // application object lives on and no restart happens.
        iCloudFileSystemHandler.ApplyDecision(Decision.Keep);
        Host.Frames(10);

        Assert.Equal("GameLoadingScreen", SceneManager.GetActiveScene().name);
        Assert.True(PlayerProfile.IsPersistentProfileLoaded());
        Assert.Equal(1f, progress);
        Assert.Equal(0, Dialogs());
        Assert.True(application);
        Assert.DoesNotContain("Restarting game", Host.Log);
    }

    [Fact]
    public void DeleteRestartsTheGameAfterItsStartAndOnlyClosesTheDialogBefore()
    {
        // Before the game has started, Delete only closes the dialog; the handler's object is then
        // destroyed so it plays no part in the second half.
        var before = CloudDialogHandler(new GameObject("Handler"));
        before.OnDialogShown();
        iCloudFileSystemHandler.ApplyDecision(Decision.Delete);
        Assert.Equal(0, Dialogs());
        Assert.DoesNotContain("Restarting game", Host.Log);
        Object.DestroyImmediate(before.gameObject);

        Launcher.Start();
        Host.Frames(60);
        var application = SingletonInitializationBehaviour<TordeRelApplication>.instance;
        // An object kept across scene loads, with a child, must outlive the restart that Delete
        // causes once the game runs.
        var kept = new GameObject("prime[31]");
        Object.DontDestroyOnLoad(kept);
        new GameObject("Child").transform.SetParent(kept.transform);
        CloudDialogHandler(application.gameObject).OnDialogShown();
        iCloudFileSystemHandler.ApplyDecision(Decision.Delete);
        Host.Frames(60);

        Assert.Contains("Restarting game", Host.Log);
        Assert.Contains("Leaving Child alive.", Host.Log);
        Assert.True(kept);
        // The old application object is gone, and a new instance runs from the start menu.
        Assert.False(application);
        Assert.NotNull(SingletonInitializationBehaviour<TordeRelApplication>.instance);
        Assert.Equal(Scenes.StartMenu, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FacebookSuffixXiaomiReceiverAndPluginManagers()
    {
        Launcher.Start();
        Host.Frames(60);
        var application = SingletonInitializationBehaviour<TordeRelApplication>.instance;
        var facebook = new GameObject("Facebook");
        // Both components are added while the object is inactive, so they set up together on
        // activation. Outside the demo the suffix is full, and a copy made after isDemoVersion is
        // set gets free.
        facebook.SetActive(false);
        var controller = facebook.AddComponent<FacebookAuthorizerController>();
        facebook.AddComponent<SetFacebookSuffix>();
        facebook.SetActive(true);
        Assert.Equal("full", controller.urlSchemeSuffix);
        application.isDemoVersion = true;
        Object.Instantiate(facebook);
        Assert.Equal("free", Object.FindObjectsOfType<FacebookAuthorizerController>().Last().urlSchemeSuffix);

        var xiaomi = new GameObject("Xiaomi").AddComponent<XiaomiEventReceiver>();
        var manager = PluginManager.CreateManagerObject<OneAudienceUnity>("Manager");
        // The second call, with true, hands back the same manager. The scene load then destroys
        // the plain receiver but not the manager, and after it a call without the flag makes a new
        // one.
        Assert.Same(manager, PluginManager.CreateManagerObject<OneAudienceUnity>("Manager", true));
        SceneManager.LoadScene(Scenes.StartMenu);
        Host.Frames(2);

        Assert.False(xiaomi);
        Assert.True(manager);
        Assert.NotSame(manager, PluginManager.CreateManagerObject<OneAudienceUnity>("Manager"));
    }
}
