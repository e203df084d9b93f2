/*
 * Starts the whole game from its entry scene and checks start-up results, pause and quit events,
 * and the app-info lines written to data files. It also checks that a blank shop URL is logged as
 * an error without stopping the requested scene from loading.
 */
using System.IO;
using TordeRel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;

public class StartTests : WorldTest
{
    /// <summary>
    /// Returns an empty string when the game never wrote the file, so Assert.Contains fails cleanly
    /// instead of throwing.
    /// </summary>
    private string DataFile(string name)
    {
        var path = Path.Combine(DataPath, name);
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    [Fact]
    public void TheGameStartsFromTheEntrySceneAndQuits()
    {
        Launcher.Start();
        var application = (BridgeConstructorApplication)SingletonInitializationBehaviour<TordeRelApplication>.instance;
        var progress = 0f;
        // Handlers are attached before any frame runs, so loading progress and the pause and quit
        // events are caught from the start.
        SingletonMonoBehaviour<ShaderReferences>.Instance.ProgressChanged += p => progress = p;
        var events = "";
        application.ApplicationPauseEvent += paused => events += "pause " + paused + ";";
        application.ApplicationQuitEvent += () => events += "quit;";

        Assert.True(Launcher.Run("frames 120"));
        Assert.Contains("[BridgeConstructorApplication] Starting Application Program 1.0", Host.Log);
        // Progress ends at exactly 1 once loading completes within the 120 frames.
        Assert.Equal(1f, progress);
        Assert.True(application.IsInitialized());
        Assert.Equal(Scenes.StartMenu, SceneManager.GetActiveScene().name);
        Assert.True(EntryScene.IsRunningFromEntryScene());
        Assert.True(SFXVolume.IsSFXEnabled());
        Assert.Contains("event\tAppInfo\tlanguage=English\tsystemLanguage=English\tversion=1.0\n", DataFile("Flurry.txt"));
        Assert.Contains("custom\tAppInfo\tlanguage=English\tsystemLanguage=English\tversion=1.0\n", DataFile("Analytics.txt"));
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));

        Host.ApplicationPause(true);
        // The quit command returns false, and the events string shows the pause arrived before the
        // quit.
        Assert.False(Launcher.Run("quit"));
        Assert.Equal("pause True;quit;", events);
    }

    [Fact]
    public void AnEmptyShopUrlIsLoggedAsAnError()
    {
        // The URL is put back in finally so other tests never start with it blank, even if Start
        // throws.
        Scenes.ShopURL = "";
        try
        {
            Launcher.Start("Level");
        }
        finally
        {
            Scenes.ShopURL = "https://shop.example.com/bridge";
        }
        Host.Frames(10);

        Assert.Contains(Host.Log, line => line.StartsWith("Error: [BridgeConstructorApplication] Invalid shop URL"));
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
    }
}
