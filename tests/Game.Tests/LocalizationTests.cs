/*
 * Tests the localizer after a game start: looking up texts in the current language, loading a
 * language from tab-separated lines, telling LC_ keys from other text, and the label and text
 * components that replace a key with its localized text.
 */
using UnityEngine;
using Xunit;

public class LocalizationTests : WorldTest
{
    private static ConfigurableLocalizer StartGame()
    {
        Launcher.Start();
        Host.Frames(5);
        return (ConfigurableLocalizer)Localizer.Instance;
    }

    [Fact]
    public void TextsComeFromTheCurrentLanguage()
    {
        var localizer = StartGame();
        Assert.Equal("English", localizer.currentLanguage);
        Assert.Equal("Get credits", Localizer.Text("LC_GetCredits"));

        // One key and value per line, split at a tab; the blank line and the line without a tab
        // are passed over.
        localizer.LoadLocalisationTexts("German", new TextAsset("LC_GetCredits\tCredits holen\r\n\nno tab here\n"));
        Assert.True(localizer.SetLanguage("German"));
        Assert.Equal("Credits holen", Localizer.Text("LC_GetCredits"));
        // A key missing from the current language comes back unchanged.
        Assert.Equal("LC_SlopeManiaName", Localizer.Text("LC_SlopeManiaName"));

        // An unknown language is refused, keeps the current one and logs a warning.
        Assert.False(localizer.SetLanguage("Klingon"));
        Assert.Equal("German", localizer.currentLanguage);
        Assert.Contains(Host.Log, line => line.StartsWith("Warning: [Localizer] Unknown language"));
    }

    [Fact]
    public void IdentifiersAreTheLcKeys()
    {
        Assert.True(Localizer.IsIdentifier("LC_GetCredits"));
        Assert.False(Localizer.IsIdentifier("Get credits"));
        // The LC_ prefix needs something after it to be an identifier.
        Assert.False(Localizer.IsIdentifier("LC_"));
        Assert.False(Localizer.IsIdentifier(null));
    }

    [Fact]
    public void LabelsAndTextsShowTheLocalizedText()
    {
        StartGame();
        // Every object is inactive while set up, so each component reads its key only when
        // activated below.
        var label = new GameObject("Label");
        label.SetActive(false);
        label.AddComponent<LocalizedLabel>();
        var mesh = label.GetComponent<tk2dTextMesh>();
        // The trailing spaces do not stop the key from being found.
        mesh.text = "LC_Info_Game_Start  ";
        var plain = new GameObject("Plain");
        plain.SetActive(false);
        plain.AddComponent<LocalizedLabel>();
        plain.GetComponent<tk2dTextMesh>().text = "Plain words";
        var wrapped = new GameObject("Wrapped");
        wrapped.SetActive(false);
        var wrappedLabel = wrapped.AddComponent<LocalizedLabel>();
        wrappedLabel.isWordWrappingWithExplicitLinebreaks = true;
        wrappedLabel.wordWrappingLineWidth = 12;
        wrapped.GetComponent<tk2dTextMesh>().text = "LC_Achievement_Unlocked";

        var textObject = new GameObject("Text");
        textObject.SetActive(false);
        var text = textObject.AddComponent<UnityEngine.UI.Text>();
        var localizedText = textObject.AddComponent<LocalizedText>();
        SetField(localizedText, "key", "LC_Info_Game_Start");
        localizedText.upperCase = true;

        label.SetActive(true);
        plain.SetActive(true);
        wrapped.SetActive(true);
        textObject.SetActive(true);
        Host.Frames(3);

        // The tk2d mesh keeps the line break as the two characters backslash and n, while the UI
        // Text gets a real newline and upper case.
        Assert.Equal("Build a bridge that carries the vehicles across.\\nMind your budget!", mesh.text);
        Assert.Equal("Plain words", plain.GetComponent<tk2dTextMesh>().text);
        // 'Achievement unlocked!' at width 12: 'Achievement' is 11 characters and adding '
        // unlocked!' would pass 12, so the line breaks there.
        Assert.Equal("Achievement\nunlocked!", wrapped.GetComponent<tk2dTextMesh>().text);
        Assert.Equal("BUILD A BRIDGE THAT CARRIES THE VEHICLES ACROSS.\nMIND YOUR BUDGET!", text.text);

        localizedText.SetNewKey("LC_GetCredits");
        // SetNewKey updates the text at once, still upper-cased.
        Assert.Equal("GET CREDITS", text.text);
    }
}
