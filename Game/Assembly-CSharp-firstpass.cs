/// <summary>
/// Holds several platform service classes and two scene helpers. GameCircleManager only registers
/// itself with its Prime31 base, and the Steam gamers-network adapter answers every request as
/// unavailable while keeping the references passed to Initialize. Of the scene helpers,
/// MeshSwapExample spawns one of two prefabs depending on the platform. RenderQueueSorter writes
/// render queue values into materials once per run, then removes itself.
/// </summary>
public class GameCircleManager : Prime31.AbstractManager {
    static GameCircleManager() {
        // The static constructor passes this type to the base class once, on first use of the type
        // and before any instance is built.
        Prime31.AbstractManager.initialize(typeof(GameCircleManager));
    }
    public GameCircleManager() {
    }
}
/// <summary>
/// Every report, load, show and reset call returns NotAvailable, and IsPlayerAuthenticated is
/// always false, so callers take the error path for all Steam requests.
/// </summary>
public class GamersNetworkImplementation_Steam : TordeRel.GamersNetwork.GamersNetworkImplementationBase, TordeRel.GamersNetwork.IGamersNetworkImplementation {
    private const string leaderboardsFormatString = "https://steamcommunity.com/stats/{0}/leaderboards";
    private const string achievementsFormatString = "https://steamcommunity.com/stats/{0}/achievements";
    public const string STEAM_IMPLEMENTATION_ID = "Steam";
    public override string GetImplementationID() {
        return STEAM_IMPLEMENTATION_ID;
    }
    /// <summary>
    /// Returning false keeps callers from queueing a report for later on this network.
    /// </summary>
    public override bool allowReportLater {
        get {
            return false;
        }
    }
    /// <summary>
    /// The references are stored in base fields, yet the result is still NotAvailable, so a caller
    /// that checks it treats Steam as absent.
    /// </summary>
    public override TordeRel.GamersNetwork.GamersNetworkError Initialize(TordeRel.GamersNetwork.GamersNetwork gamersNetwork, TordeRel.GamersNetwork.GamersNetwork.Callbacks callbacks) {
        _gamersNetwork = gamersNetwork;
        _callbacks = callbacks;
        return TordeRel.GamersNetwork.GamersNetworkError.NotAvailable;
    }
    public override TordeRel.GamersNetwork.GamersNetworkError ReportAchievement(TordeRel.GamersNetwork.Achievement achievement, float percent) {
        return TordeRel.GamersNetwork.GamersNetworkError.NotAvailable;
    }
    public override TordeRel.GamersNetwork.GamersNetworkError ReportLeaderboardScore(TordeRel.GamersNetwork.Leaderboard leaderboard, long score) {
        return TordeRel.GamersNetwork.GamersNetworkError.NotAvailable;
    }
    public override bool IsPlayerAuthenticated() {
        return false;
    }
    public override TordeRel.GamersNetwork.GamersNetworkError LoadAchievements() {
        return TordeRel.GamersNetwork.GamersNetworkError.NotAvailable;
    }
    /// <summary>
    /// The cheat menu can invoke this, but the error from ResetAchievements is dropped rather than
    /// returned.
    /// </summary>
    [TordeRel.CheatGui.CheatGuiInvokable(true, true)]
    private void ResetAllSteamStats() {
        ResetAchievements();
    }
    public override TordeRel.GamersNetwork.GamersNetworkError ResetAchievements() {
        return TordeRel.GamersNetwork.GamersNetworkError.NotAvailable;
    }
    public override TordeRel.GamersNetwork.GamersNetworkError ShowAchievements() {
        return TordeRel.GamersNetwork.GamersNetworkError.NotAvailable;
    }
    public override TordeRel.GamersNetwork.GamersNetworkError ShowLeaderboard(TordeRel.GamersNetwork.Leaderboard leaderboard) {
        return TordeRel.GamersNetwork.GamersNetworkError.NotAvailable;
    }
    public override string GetDisplayName() {
        return "Steamworks";
    }
    public override TordeRel.GamersNetwork.GamersNetworkImplementationFeatures GetSupportedFeatures() {
        // A freshly built features object carries only that type's default settings.
        return new TordeRel.GamersNetwork.GamersNetworkImplementationFeatures();
    }
    public override TordeRel.GamersNetwork.PlayerInfo GetPlayerInfo() {
        // Yields null if PlayerInfo is a class, or a zeroed value if it is a struct.
        return default(TordeRel.GamersNetwork.PlayerInfo);
    }
    public GamersNetworkImplementation_Steam() {
    }
}
/// <summary>
/// Unity rejects a second SteamManager on the same GameObject.
/// </summary>
[UnityEngine.DisallowMultipleComponent]
public class SteamManager : UnityEngine.MonoBehaviour {
    public uint AppId;
    public bool isPersistent = true;
    public SteamManager() {
    }
}
public class IAPSamsungManager : UnityEngine.MonoBehaviour {
    public IAPSamsungManager() {
    }
}
public class SamsungIAPEventListener : UnityEngine.MonoBehaviour {
    public SamsungIAPEventListener() {
    }
}
internal class IAPValidator {
    public IAPValidator() {
    }
}
public class MeshSwapExample : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject highPolyObject;
    public UnityEngine.GameObject lowPolyObject;
    private void Awake() {
        // Only iPhone gets the low-poly prefab, and every other platform gets the high-poly one;
        // either copy spawns at this position with identity rotation.
        if (Platforms.platform == Platform.iPhone) {
            UnityEngine.Object.Instantiate<UnityEngine.GameObject>(lowPolyObject, transform.position, UnityEngine.Quaternion.identity);
            return;
        }
        UnityEngine.Object.Instantiate<UnityEngine.GameObject>(highPolyObject, transform.position, UnityEngine.Quaternion.identity);
    }
    public MeshSwapExample() {
    }
}
public class RenderQueueSorter : UnityEngine.MonoBehaviour {
    public RenderQueueSorter.QueueGroup[] queueGroups;
    /// <summary>
    /// Static, so it is shared by every sorter for the whole run. If each of two scenes holds a
    /// sorter, only the first one to wake assigns queues.
    /// </summary>
    private static bool queuesSet;
    private void Awake() {
        if (queuesSet) {
            UnityEngine.Object.Destroy(this);
            return;
        }
        for (int i = 0; i < queueGroups.Length; i++) {
            RenderQueueSorter.QueueGroup group = queueGroups[i];
            for (int j = 0; j < group.materials.Length; j++) {
                // Empty material slots are skipped, not treated as errors.
                if (group.materials[j] != null) {
                    group.materials[j].renderQueue = group.queue;
                }
            }
        }
        // The flag is set before self-destruction so that later sorters leave at once.
        queuesSet = true;
        UnityEngine.Object.Destroy(this);
    }
    public RenderQueueSorter() {
    }
    static RenderQueueSorter() {
    }
    /// <summary>
    /// Serializable so that the queue value and material list of each group can be filled in from
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class QueueGroup {
        public int queue;
        public UnityEngine.Material[] materials;
        public QueueGroup() {
        }
    }
}
