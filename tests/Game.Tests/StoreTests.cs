/*
 * Drives the in-app store inside a running game. A purchase succeeds only when a test fires the
 * store's success event through Purchased; pressing a buy button alone ends in a logged failure.
 * Every test starts on the second level. Restart quits, resets the host on the same data path and
 * clears the static freeBuildModeUnlocked flag, so anything seen after a restart was stored or
 * restored. Press asserts the button exists first, so a hidden button fails the test.
 */
using System;
using System.Linq;
using System.Reflection;
using TordeRel;
using Assert = Xunit.Assert;
using TordeRel.InAppStore;
using UnityEngine;
using Xunit;

/// <summary>
/// The store, whose stand-in sells nothing: a purchase succeeds only where a test fires it.
/// </summary>
public class StoreTests : WorldTest
{
    public StoreTests()
    {
        Start(Scenes.SecondLevel);
    }

    /// <summary>
    /// Thirty frames let the scene load before a test looks for its buttons.
    /// </summary>
    private void Start(string scene)
    {
        Launcher.Start(scene);
        Host.Frames(30);
    }

    private void Restart(string scene)
    {
        Launcher.Run("quit");
        Host.Reset(DataPath);
        // The flag is static and would survive the restart, so it is cleared to make the later
        // read depend on stored state.
        InAppStoreManager.freeBuildModeUnlocked = false;
        Start(scene);
    }

    private static void Press(string button, int frames = 2)
    {
        // Pressing a missing button does nothing, as the Undo test shows, so this check is what
        // turns a hidden button into a failure.
        Assert.NotNull(GameObject.Find(button));
        LevelTest.Run("press " + button);
        LevelTest.Run("frames " + frames);
    }

    private static void Purchased(InAppStoreManager.Product product)
    {
        // Looks up the product by the enum's name and raises the success event with empty purchase
        // info, the path a completed purchase takes.
        InAppStore.FireProductPurchaseSucceeded(InAppStore.GetProduct(product.ToString()), new InAppStorePurchaseInfo());
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
    }

    [Fact]
    public void TheFreeBuildMenusPurchasesAreNotPurchasedAndChangeNothing()
    {
        Press("InAppStoreMenuButton");
        // The store menu disables Ingame, so building input stays off until ReturnButton closes
        // the menu.
        Assert.False(Ingame.instance.enabled);
        foreach (var button in new[] { "GetSmallCreditsButton", "GetLargeCreditsButton", "UnlockFreeBuildModeButton", "UnlockFreeBuildModeOfCurrentLevelButton" })
        {
            Press(button);
        }
        // Every purchase button fails, so credits stay 0 and the level's free-build flag stays
        // off.
        Assert.Contains("InAppstoreManager OnProductPurchase_Failure: UnlockFreeBuildMode,Not purchased", Host.Log);
        Assert.Equal(0, PlayerProfile.instance.ingameCredits);
        Assert.False(LevelController.Instance.isFreeBuildModeEnabledInCurrentLevel);

        Press("ReturnButton");
        Assert.Null(GameObject.Find("FreeBuildModeMenu"));
        Assert.True(Ingame.instance.enabled);
    }

    [Fact]
    public void APurchaseAddsCreditsAndFreeBuildingIsKeptAndRestored()
    {
        Purchased(InAppStoreManager.Product.Dlc1LargeCreditsPackage);
        LevelTest.Run("frames 2");
        // The large package shows as 60 credits after two frames.
        Assert.Equal("60", Text("Credits"));

        var level = LevelController.Instance;
        // Steel is made unavailable and the buttons refreshed. The free-build purchase then
        // re-enables steel immediately, without a frame in between.
        level.isSteelAvailable = false;
        MaterialButtonsEnabler.Instance.UpdateMaterialButtonsEnableState();
        Assert.False(GameObject.Find("SteelButton").GetComponent<Button>().isEnabled);
        Purchased(InAppStoreManager.Product.UnlockFreeBuildMode);
        Assert.True(GameObject.Find("SteelButton").GetComponent<Button>().isEnabled);
        Assert.True(level.isFreeBuildModeEnabledInCurrentLevel);
        LevelTest.Run("frames 2");
        Assert.Contains("Free building is unlocked for the whole game.", Text("MessageFreeBuildModeUnlockedGame(Clone)"));

        // The unlock and the 60 credits survive a restart, so both are kept in the data under
        // DataPath.
        Restart(Scenes.SecondLevel);
        Assert.True(InAppStoreManager.freeBuildModeUnlocked);
        Assert.Equal(60, PlayerProfile.instance.ingameCredits);

        Restart(Scenes.StartMenu);
        // Clearing the flag by hand and then pressing RestorePurchasesButton shows that the
        // restore path sets it again.
        InAppStoreManager.freeBuildModeUnlocked = false;
        Press("RestorePurchasesButton");
        Assert.True(InAppStoreManager.freeBuildModeUnlocked);
    }

    [Fact]
    public void FreeBuildingOfOneLevelCostsItsCreditsOnce()
    {
        Purchased(InAppStoreManager.Product.Dlc1SmallCreditsPackage);
        Press("InAppStoreMenuButton");
        // The level unlock is paid in credits, leaving 15. It also closes the menu and removes the
        // store button.
        Press("UnlockFreeBuildModeOfCurrentLevelButton");
        Assert.Equal(15, PlayerProfile.instance.ingameCredits);
        Assert.True(LevelController.Instance.isFreeBuildModeEnabledInCurrentLevel);
        Assert.Null(GameObject.Find("FreeBuildModeMenu"));
        Assert.Null(GameObject.Find("InAppStoreMenuButton"));

        // Calling the unlock again directly charges nothing, since the level is already unlocked.
        InAppStoreManager.Instance.UnlockFreeBuildModeOfCurrentLevel();
        Assert.Equal(15, PlayerProfile.instance.ingameCredits);
    }

    [Fact]
    public void AHintIsUnlockedWithCreditsAndRefusedWithoutThem()
    {
        // Without credits the hint stays locked, and the refusal is only logged.
        Press("UnlockHintButton");
        Assert.Null(GameObject.Find("Hint0"));
        Assert.Contains("Not enough credits for unlocking the hint levels", Host.Log);

        Purchased(InAppStoreManager.Product.Dlc1SmallCreditsPackage);
        Press("UnlockHintButton");
        // One press unlocks only the first hint, leaving 19 credits.
        Assert.NotNull(GameObject.Find("Hint0"));
        Assert.Null(GameObject.Find("Hint1"));
        Assert.Equal(19, PlayerProfile.instance.ingameCredits);
    }

    [Fact]
    public void ADlcIsNotPurchasedUnlessTheStoreSaysSoThenItsWorldOpens()
    {
        Restart("Dlc1SplashScreen");
        Press("BuyButton");
        Assert.Contains("Dlc1 was not purchased", Host.Log);
        Assert.False(Dlc1.Instance.IsAcquired());

        // The second press starts a purchase that the test then completes by firing success;
        // thirty frames let the world map open.
        LevelTest.Run("press BuyButton");
        Purchased(InAppStoreManager.Product.Dlc1);
        LevelTest.Run("frames 30");
        Assert.True(Dlc1.Instance.IsAcquired());
        // The Dlc1 coins make up the whole balance, since no credits were bought in this run.
        Assert.Equal(Dlc1.Instance.freeCoinsAddedOnPurchase, PlayerProfile.instance.ingameCredits);
        Assert.Equal(PersistentProfile.World.Dlc1, WorldMapMover.world);

        Restart("Dlc2TrainsSplashScreen");
        LevelTest.Run("press BuyButton");
        Purchased(InAppStoreManager.Product.Dlc2Trains);
        LevelTest.Run("frames 2");
        // The thank-you text appears first; the world opens only after OKButton and thirty frames.
        Assert.Equal("Thank you! You got the train world and 10 coins.", Text("Text"));
        Press("OKButton", 30);
        Assert.True(Dlc2Trains.Instance.IsAcquired());
        Assert.Equal(PersistentProfile.World.Dlc2Trains, WorldMapMover.world);
    }

    [Fact]
    public void AStoreWithoutAnImplementationIsNotAccessibleOfflineAndAFailedOneLeavesNoHandlerOnceDestroyed()
    {
        // Once deinitialized and without the debug implementation, the store reports itself not
        // accessible.
        var store = BridgeConstructorInAppStore.CastedInstance();
        InAppStore.DeInitialize();
        store.useDebugImplementation = false;
        Assert.False(store.IsAccessible());

        // disabled makes Initialize fail. After the component is destroyed, a later failure
        // callback must log nothing for it, and the static OnProductPurchase_Success delegate,
        // read by reflection, must no longer target it.
        store.disabled = true;
        InAppStore.Initialize();
        Assert.Equal(InAppStore.InitializationState.InitializeFailed, InAppStore.state);
        UnityEngine.Object.DestroyImmediate(store);
        InAppStore.OnInitialize_Failure("again");
        Assert.DoesNotContain(Host.Log, line => line.EndsWith("Error: again"));
        var purchaseHandlers = (Delegate)typeof(InAppStore).GetField("OnProductPurchase_Success", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.DoesNotContain(store, purchaseHandlers.GetInvocationList().Select(handler => handler.Target));
    }

    [Fact]
    public void APriceIsReadFromItsFormattedTextWhateverTheCurrency()
    {
        IProductInfoPriceAnalyser analyser = new DefaultProductInfoPriceAnalyser();
        // '1.234,56 €' uses dot grouping and a comma decimal with the symbol after; 'CHF 12' puts
        // a letter code before the number.
        foreach (var (formatted, price, symbol) in new[] { ("$0.99", 0.99, "$"), ("1.234,56 €", 1234.56, "€"), ("¥1,200", 1200.0, "¥"), ("CHF 12", 12.0, "CHF") })
        {
            analyser.Analyse(formatted, out var readPrice, out var readSymbol);
            Assert.Equal(price, readPrice, 6);
            Assert.Equal(symbol, readSymbol);
        }
        // Text without a number gives price 0 and symbol '?'.
        analyser.Analyse("free", out var none, out var unknown);
        Assert.Equal(0, none);
        Assert.Equal("?", unknown);
    }
}
