/*
 * Tests SavegameController and BridgeSerializer with files kept under DataPath as
 * Region{r}/Level{l}/Savegame{n}.bridge, each path built from region, level and slot indices.
 * Bridges are built by Drag and read back as link strings or as BridgeLinkSaveData. A bridge file
 * is a Fixed32 length-prefixed header followed by the data, as the tests that write files by hand
 * show. A missing file or an invalid header leaves the current bridge as it is.
 */
using System.IO;
using System.Linq;
using BridgeConstructor;
using ProtoBuf;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SavegameTests : LevelTest
{
    private static SavegameController Savegames
    {
        get { return SavegameController.Instance; }
    }

    private string SavePath(string path)
    {
        return Path.Combine(DataPath, path);
    }

    /// <summary>
    /// Three links make a triangle on (-4, 0), (-2, 0) and (-2, 3).
    /// </summary>
    private static void BuildThreeLinks()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 0));
        Drag(new Vector2(-2, 0), new Vector2(-2, 3));
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
    }

    /// <summary>
    /// Order is ignored: the counts must match, and each expected link must be found by the
    /// comparer.
    /// </summary>
    private static void AssertSameLinks(BridgeLinkSaveData[] expected)
    {
        var actual = Bridge.GetCurrentBridgeLinks();
        Assert.Equal(expected.Length, actual.Count);
        Assert.All(expected, link => Assert.Contains(link, actual, new BridgeLinkSaveDataComparer()));
    }

    [Fact]
    public void ASlotIsSavedToAFileAndLoadedBack()
    {
        BuildThreeLinks();
        var built = Bridge.GetCurrentBridgeLinks().ToArray();
        var money = Level.MoneyLeft;

        Savegames.CreateSavegame(0, 0, 2);
        Assert.True(File.Exists(SavePath("Region0/Level0/Savegame2.bridge")));
        Ingame.instance.ResetEdit();
        Assert.Empty(Links());

        Savegames.LoadSavegame(0, 0, 2);
        AssertSameLinks(built);
        Assert.Equal(money, Level.MoneyLeft);
        // Five slots are scanned, and only slot 2 has a file.
        Assert.Equal(new[] { false, false, true, false, false }, Savegames.ScanSavegames(0, 0));
    }

    [Fact]
    public void ASaveIsLoadedWithItsLevel()
    {
        BuildThreeLinks();
        var built = Bridge.GetCurrentBridgeLinks().ToArray();
        Savegames.CreateSavegame(0, 0, 2);
        // A slot save writes no autosave.
        Assert.False(Savegames.HasAutosave(0, 0));
        Savegames.CreateAutosave(0, 0);
        Assert.True(Savegames.HasAutosave(0, 0));
        Ingame.instance.ResetEdit();

        // Loading with the scene needs frames before the level and its bridge are up.
        Savegames.LoadSavegameWithScene(0, 0, 2);
        Run("frames 10");
        Assert.Equal(Scenes.FirstLevel, SceneManager.GetActiveScene().name);
        AssertSameLinks(built);

        Ingame.instance.ResetEdit();
        Savegames.LoadAutosaveWithScene(0, 0);
        Run("frames 10");
        AssertSameLinks(built);
    }

    [Fact]
    public void TheFirstLevelHasADefaultSave()
    {
        Assert.True(Savegames.HasDefaultSavegame(0, 0));
        Assert.False(Savegames.HasDefaultSavegame(0, 1));

        Savegames.LoadDefaultSaveWithScene(0, 0);
        Run("frames 10");
        Assert.Equal(7, Links().Length);
        Assert.Contains("Wood (-2, 3) (2, 3)", Links());
        Assert.Equal(4000 - 3300, Level.MoneyLeft);
    }

    [Fact]
    public void AMissingOrInvalidFileLeavesTheBridge()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));

        // With no file in slot 4, an error names the relative path and the bridge is untouched.
        Savegames.LoadSavegame(0, 0, 4);
        Assert.Contains(Host.Log, line => line.StartsWith("Error: Can not open bridge file:Region0/Level0/Savegame4.bridge"));

        Directory.CreateDirectory(SavePath("Region0/Level0"));
        using (var file = File.Create(SavePath("Region0/Level0/Savegame3.bridge")))
        {
            // The header is never made valid by SetValid, so the load rejects it and
            // DeserializeBridge answers with null.
            new BridgeConstructorSerializer().SerializeWithLengthPrefix(file, new BridgeSaveDataHeader(), typeof(BridgeSaveDataHeader), PrefixStyle.Fixed32, 0);
            new BridgeConstructorSerializer().SerializeWithLengthPrefix(file, new BridgeSaveData(), typeof(BridgeSaveData), PrefixStyle.Fixed32, 0);
        }
        Savegames.LoadSavegame(0, 0, 3);
        Assert.Contains("Invalid BridgeSaveDataHeader", Host.Log);
        var answered = false;
        BridgeSerializer.DeserializeBridge("Region0/Level0/Savegame3.bridge", data => answered = data == null);
        Assert.True(answered);

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)" }, Links());
    }

    [Fact]
    public void ABridgeThatCannotBeSerializedIsNotWritten()
    {
        byte[] bytes = null;
        // A null entry in Links fails serialization: false is returned, the byte array stays null
        // and no file is written.
        var broken = new BridgeSaveData { Links = { null } };
        Assert.False(BridgeSerializer.SerializeBridge(ref bytes, broken));
        Assert.Null(bytes);
        Assert.False(BridgeSerializer.SerializeBridge("Region0/Level0/Savegame1.bridge", broken, false));
        Assert.False(File.Exists(SavePath("Region0/Level0/Savegame1.bridge")));
    }

    [Fact]
    public void LinksEqualToTheComparerAreOneInAHashedSet()
    {
        var link = new BridgeLinkSaveData(BridgeLinkType.Wood, new Vector2(-4, 0), new Vector2(-2, 3), BuildTrackMode.None);
        // The endpoints are swapped and moved by 0.1 and 0.2, yet they still compare equal, and
        // Distinct leaves one, so the comparer's hash agrees too.
        var reversed = new BridgeLinkSaveData(BridgeLinkType.Wood, new Vector2(-2.1f, 3), new Vector2(-4, 0.2f), BuildTrackMode.None);
        Assert.Single(new[] { link, reversed }.Distinct(new BridgeLinkSaveDataComparer()));
    }

    [Fact]
    public void AnOldSaveIsPromotedAndWrittenBackOnce()
    {
        var header = new BridgeSaveDataHeader();
        header.SetValid();
        // An Initial-version header marks an old save. The load adds a track to the horizontal
        // link from (-4, 0) to (-2, 0) but not to the diagonal one.
        header.SaveDataVersion = BridgeSaveDataHeader.Version.Initial;
        var data = new BridgeSaveData();
        data.Links.Add(new BridgeLinkSaveData(BridgeLinkType.Wood, new Vector2(-4, 0), new Vector2(-2, 0), BuildTrackMode.None));
        data.Links.Add(new BridgeLinkSaveData(BridgeLinkType.Wood, new Vector2(-4, 0), new Vector2(-2, 3), BuildTrackMode.None));
        Directory.CreateDirectory(SavePath("Region0/Level0"));
        using (var file = File.Create(SavePath("Region0/Level0/Savegame1.bridge")))
        {
            new BridgeConstructorSerializer().SerializeWithLengthPrefix(file, header, typeof(BridgeSaveDataHeader), PrefixStyle.Fixed32, 0);
            new BridgeConstructorSerializer().SerializeWithLengthPrefix(file, data, typeof(BridgeSaveData), PrefixStyle.Fixed32, 0);
        }

        Savegames.LoadSavegame(0, 0, 1);
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 0) track", "Wood (-4, 0) (-2, 3)" }, Links());
        Assert.Contains("Is a Default World savegame, setting tracks.", Host.Log);

        Host.Log.Clear();
        // No promotion message appears on the second load, so the promoted save was written back
        // over the old file.
        Savegames.LoadSavegame(0, 0, 1);
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Promoting savegame"));
        Assert.Equal(2, Links().Length);
    }

    [Fact]
    public void DeletingAllSavegamesGoesOnPastAPathThatFails()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Savegames.CreateSavegame(0, 0, 0);
        Savegames.CreateAutosave(0, 0);
        File.WriteAllText(SavePath("Region0/Level0/Savegame0.bridge.png"), "");
        // A directory where Level1's autosave file goes makes deleting that path fail.
        Directory.CreateDirectory(SavePath("Region0/Level1/Autosave.bridge"));
        Savegames.CreateSavegame(0, 1, 0);
        Savegames.CreateSavegame(3, 2, 4);

        Savegames.DeleteAllSavegames();

        Assert.False(File.Exists(SavePath("Region0/Level0/Savegame0.bridge")));
        Assert.False(File.Exists(SavePath("Region0/Level0/Savegame0.bridge.png")));
        Assert.False(Savegames.HasAutosave(0, 0));
        // Level1's slot file survives the failure while Region3/Level2's is gone, so after a
        // warning the deletion goes on with the next level.
        Assert.True(File.Exists(SavePath("Region0/Level1/Savegame0.bridge")));
        Assert.False(File.Exists(SavePath("Region3/Level2/Savegame4.bridge")));
        Assert.Contains(Host.Log, line => line.StartsWith("Warning:"));
    }
}
