/*
 * Defines leaderboard handles whose id is the name of the field that holds them, plus a singleton
 * that holds one per region and one per overall total. Leaderboards.Awake names every field
 * through MemberNames.Set, so a score reported before that runs is passed a null id. Callers get a
 * region's board by index, or every board through reflection.
 */
using System;
using System.Collections.Generic;
using TordeRel;
using TordeRel.GamersNetwork;

[Serializable]
public class BridgeLeaderboard : IMemberName
{
    public string MemberName { get; set; }
    /// <summary>
    /// Renaming a field therefore changes the id sent to the network.
    /// </summary>
    public string leaderboardID { get { return MemberName; } }
    
    public void Report(long score)
    {
        GamersNetwork.ReportLeaderboardScore(leaderboardID, score);
    }
}

public class Leaderboards : SingletonMonoBehaviour<Leaderboards>
{
    public BridgeLeaderboard Region0Total;
    public BridgeLeaderboard Region1Total;
    public BridgeLeaderboard Region2Total;
    public BridgeLeaderboard Region3Total;
    public BridgeLeaderboard Region4Total;
    public BridgeLeaderboard Region5Total;
    public BridgeLeaderboard Region6Total;
    public BridgeLeaderboard Region7Total;
    public BridgeLeaderboard Region8Total;
    public BridgeLeaderboard Region9Total;
    public BridgeLeaderboard Dlc2TrainsRegion10Total;
    public BridgeLeaderboard Dlc2TrainsRegion11Total;
    public BridgeLeaderboard Dlc2TrainsRegion12Total;
    public BridgeLeaderboard Region13Total;

	public BridgeLeaderboard Overall;
	public BridgeLeaderboard Overall_Camatuga;
	public BridgeLeaderboard Overall_DLC1;
	public BridgeLeaderboard Overall_Dlc2Trains;
	public BridgeLeaderboard Overall_Winterworld;
	public BridgeLeaderboard Overall_Easterworld;
    public BridgeLeaderboard Overall_Halloweenworld;

    public BridgeLeaderboard GetRegionLevelLeaderboard(int region)
    {
        // Indices 0 to 13 each map to one board; for example, 10 maps to Dlc2TrainsRegion10Total.
        // Any other index returns null.
        switch (region)
        {
            case 0:
                return Region0Total;
            case 1:
                return Region1Total;
            case 2:
                return Region2Total;
            case 3:
                return Region3Total;
            case 4:
                return Region4Total;
            case 5:
                return Region5Total;
            case 6:
                return Region6Total;
            case 7:
                return Region7Total;
            case 8:
                return Region8Total;
            case 9:
                return Region9Total;
            case 10:
                return Dlc2TrainsRegion10Total;
            case 11:
                return Dlc2TrainsRegion11Total;
            case 12:
                return Dlc2TrainsRegion12Total;
            case 13:
                return Region13Total;
        }

        return null;
    }

    protected override void Awake()
    {
        // A disabled component stays unnamed, which leaves every leaderboard id null.
        if(enabled)
        {
            base.Awake();

            MemberNames.Set(this);
        }
    }

    public List<BridgeLeaderboard> GetLeaderboardList()
    {
        // Returns region and overall boards together, in reflected field order, including null
        // entries for unassigned fields.
        return MemberList.GetPublicMembersOfType<BridgeLeaderboard>(this);
    }
}
