/*
 * Builds the store's objects in code. BuildStore puts the debug implementation, the store with its
 * product list, the store manager and the two DLC components on the application object, while the
 * helpers below assemble labels, the free-build menu and the DLC splash screens from named
 * children.
 */
using TordeRel;
using TordeRel.InAppStore;
using UnityEngine;

/// <summary>
/// The store's objects: the application's store, the level's free-build menu and the DLC splash
/// screens.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The store with the game's products and the debug menu's, on the debug store's stand-in,
    /// and what it unlocks.
    /// </summary>
    private static void BuildStore(GameObject application)
    {
        application.AddComponent<DebugInAppStoreImplementation>();
        var store = application.AddComponent<BridgeConstructorInAppStore>();
        store.useDebugImplementation = true;
        // Most IDs come from InAppStoreManager.Product member names, so renaming a member changes
        // the product ID. Only the two credit packages are consumable.
        store.products = new[]
        {
            Product(InAppStoreManager.Product.UnlockFreeBuildMode.ToString(), false),
            Product(InAppStoreManager.Product.Dlc1.ToString(), false),
            Product(InAppStoreManager.Product.Dlc1SmallCreditsPackage.ToString(), true),
            Product(InAppStoreManager.Product.Dlc1LargeCreditsPackage.ToString(), true),
            Product(InAppStoreManager.Product.Dlc2Trains.ToString(), false),
            Product("LevelPack", false),
            Product("TestProduct", false)
        };
        application.AddComponent<InAppStoreManager>();
        application.AddComponent<Dlc1>();
        application.AddComponent<Dlc2Trains>();
    }

    /// <summary>
    /// The product's ID is also its ID under the "Debug" implementation key: Product("Dlc1", false)
    /// gives productID "Dlc1", mapped from "Debug" to "Dlc1".
    /// </summary>
    private static InAppStoreProduct Product(string product, bool consumable)
    {
        var ids = new ImplementationIDContainer();
        ids.Add("Debug", product);
        return new InAppStoreProduct { productID = product, consumable = consumable, implementationID = ids };
    }

    /// <summary>
    /// Returns the child GameObject, not the text mesh, so callers can add components to it or
    /// fetch its tk2dTextMesh. The text defaults to empty.
    /// </summary>
    internal static GameObject Label(GameObject parent, string name, string text = "")
    {
        var label = Child(parent, name);
        label.AddComponent<tk2dTextMesh>().text = text;
        label.AddComponent<LocalizedLabel>();
        return label;
    }

    private static GameObject Message(GameObject messages, string name, string text)
    {
        return Label(messages, name, text);
    }

    /// <summary>
    /// The free-build menu: its credit packages, the unlocks of the game and of the level, the
    /// credits and the level's price, and the demo's message.
    /// </summary>
    private static GameObject FreeBuildModeMenu(GameObject prefabs)
    {
        var menu = Child(prefabs, "FreeBuildModeMenu");
        // Unity throws when setting a tag unless FreeBuildModePanel is defined in the project's
        // tags.
        menu.tag = "FreeBuildModePanel";
        var handler = menu.AddComponent<FreeBuildModeButtonHandler>();
        // Each handler field is filled as its object is made, so renaming a label does not unhook
        // it.
        handler.headline = Label(menu, "Headline").GetComponent<tk2dTextMesh>();
        var selection = Child(menu, "Selection");
        handler.selectionView = selection;
        Button(selection, "GetSmallCreditsButton");
        Button(selection, "GetLargeCreditsButton");
        handler.smallCreditsButtonText = Label(selection, "SmallCreditsText").GetComponent<tk2dTextMesh>();
        handler.largeCreditsButtonText = Label(selection, "LargeCreditsText").GetComponent<tk2dTextMesh>();
        Button(selection, "UnlockFreeBuildModeButton");
        Button(selection, "UnlockFreeBuildModeOfCurrentLevelButton").AddComponent<InAppStoreUnlockFreeBuildModeOfCurrentLevelButton>();
        Button(selection, "ReturnButton");
        Label(selection, "Credits").AddComponent<InAppStoreCreditsVisualization>();
        Label(selection, "LevelCost").AddComponent<InAppStoreLevelCostVisualization>();
        var demoMessage = Child(menu, "DemoCoinsMessage");
        handler.demoCoinsMessageView = demoMessage;
        Button(demoMessage, "OKButton");
        Button(demoMessage, "OpenAppStoreButton");
        return menu;
    }

    private static void RegisterStoreScenes()
    {
        // Each registration passes a builder lambda, so the splash screen's objects are made when
        // Host calls the lambda, not here.
        Host.RegisterScene("Dlc1SplashScreen", () => Menu<Dlc1SplashScreenButtonHandler>("Dlc1SplashScreen", "BuyButton", "BackButton"));
        Host.RegisterScene("Dlc2TrainsSplashScreen", () =>
        {
            var splash = Menu<Dlc2TrainsSplashScreenButtonHandler>("Dlc2TrainsSplashScreen", "BuyButton", "BackButton");
            var confirmation = Child(splash, "BuyConfirmation");
            Label(confirmation, "Text").AddComponent<Dlc2TrainsSplashScreenBuyConfirmationInfo>();
            Button(confirmation, "OKButton");
            // The confirmation is built hidden and handed to the splash's handler through
            // buyConfirmation.
            confirmation.SetActive(false);
            splash.GetComponent<Dlc2TrainsSplashScreenButtonHandler>().buyConfirmation = confirmation;
        });
    }
}
