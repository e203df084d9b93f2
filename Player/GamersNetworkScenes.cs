using System.Linq;
using System.Reflection;
using TordeRel;
using TordeRel.GamersNetwork;
using UnityEngine;

/// <summary>
/// The gamers network on the application object: its instantiator with the full and free
/// prefabs, its initialisation, and the game's achievements and leaderboards.
/// </summary>
public static partial class Scenes
{
    private static void BuildGamersNetwork(GameObject application)
    {
        var achievements = application.AddComponent<Achievements>();
        var leaderboards = application.AddComponent<Leaderboards>();
        var achievementIDs = NewMembers<BridgeAchievement>(achievements);
        var leaderboardIDs = NewMembers<BridgeLeaderboard>(leaderboards);

        var prefabs = Child(application, "GamersNetworkPrefabs");
        prefabs.SetActive(false);
        var instantiator = application.AddComponent<GamersNetworkInstantiator>();
        instantiator.gamersNetworkPrefab_FULL = GamersNetworkPrefab(prefabs, "GamersNetwork_FULL", achievementIDs, leaderboardIDs);
        instantiator.gamersNetworkPrefab_FREE = GamersNetworkPrefab(prefabs, "GamersNetwork_FREE", achievementIDs, leaderboardIDs);
        application.AddComponent<GamersNetworkInitialisation>();
    }

    /// <summary>
    /// Fills the component's public fields of type T, as the scene data does, and gives their
    /// names, which are the IDs of what they hold.
    /// </summary>
    private static string[] NewMembers<T>(Component component) where T : new()
    {
        var fields = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(T)).ToArray();
        foreach (var field in fields)
        {
            field.SetValue(component, new T());
        }
        return fields.Select(f => f.Name).ToArray();
    }

    private static GameObject GamersNetworkPrefab(GameObject prefabs, string name, string[] achievementIDs, string[] leaderboardIDs)
    {
        var prefab = Child(prefabs, name);
        prefab.AddComponent<GamersNetworkImplementation_GOG>();
        prefab.AddComponent<GamersNetworkImplementation_Debug>();
        var network = prefab.AddComponent<BridgeConstructorGamersNetwork>();
        network.achievements = achievementIDs.Select(id => new Achievement { achievementID = id, implementationID = IDs(id) }).ToArray();
        network.leaderboards = leaderboardIDs.Select(id => new Leaderboard { leaderboardID = id, implementationID = IDs(id) }).ToArray();
        return prefab;
    }

    private static SerializableStringDictionary IDs(string id)
    {
        var ids = new SerializableStringDictionary();
        ids.Add(GamersNetworkImplementation_GOG.GOG_IMPLEMENTATION_ID, id);
        return ids;
    }
}
