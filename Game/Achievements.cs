/*
 * Holds one achievement object per public field and offers lookups over them. When the component
 * is enabled, Awake names each achievement after its field and subscribes to the profile's
 * explosion-count event. Three switch methods map a region index to that region's car, truck or
 * juggernaut achievement. GetAchievementList collects the achievement fields by reflection. The
 * parcel-rain achievement is reported from the count event once the count reaches the configured
 * threshold.
 */
using System.Collections.Generic;
using TordeRel;
using UnityEngine;

public class Achievements : SingletonMonoBehaviour<Achievements>
{
    /// <summary>
    /// Each public BridgeAchievement field is picked up by GetAchievementList. If its type
    /// implements IMemberName, MemberNames.Set also names it after the field, so renaming a field
    /// changes the name it gets.
    /// </summary>
    public BridgeAchievement LandWestDoneWithCar;
    public BridgeAchievement LandWestDoneWithTruck;
    public BridgeAchievement LandWestDoneWithJuggernaut;
    public BridgeAchievement LandCentralDoneWithCar;
    public BridgeAchievement LandCentralDoneWithTruck;
    public BridgeAchievement LandCentralDoneWithJuggernaut;
    public BridgeAchievement LandRidgeDoneWithCar;
    public BridgeAchievement LandRidgeDoneWithTruck;
    public BridgeAchievement LandRidgeDoneWithJuggernaut;
    public BridgeAchievement LandEastDoneWithCar;
    public BridgeAchievement LandEastDoneWithTruck;
    public BridgeAchievement LandEastDoneWithJuggernaut;
    public BridgeAchievement LandTamasseeDoneWithCar;
    public BridgeAchievement LandTamasseeDoneWithTruck;
    public BridgeAchievement LandTamasseeDoneWithJuggernaut;
    public BridgeAchievement Score100000Reached;
    public BridgeAchievement Score500000Reached;
    public BridgeAchievement Score1000000Reached;
    public BridgeAchievement AllOptionalLevelsDone;
    public BridgeAchievement AllLevelsWithTruckDone;
    public BridgeAchievement LevelBuiltCompletlyOutOfWoodTruckDone;
    public BridgeAchievement LevelDoneWith3000Left;
    public BridgeAchievement LevelDoneWith10000Left;
    public BridgeAchievement LevelDoneWith15000Left;
    public BridgeAchievement LevelDoneWith20000Left;
    public BridgeAchievement LevelDoneWith25000Left;
    public BridgeAchievement Simulated25TimesOnSameBrdige;
    public BridgeAchievement LevelDoneButAtLeastOneElementBroke;
    public BridgeAchievement FirstLevelNotBuiltForRequirements;
    public BridgeAchievement EmptyLevelSimulated;
    public BridgeAchievement VehicleFlyingAtLeast5GridUnitsHigh;
    public BridgeAchievement OneVehicleReachedTheGoalTheOtherFellApart;
    public BridgeAchievement LevelPostedOnSocialMedia;

    /// <summary>
    /// The region lookups below reach these groups; indices 5 to 7 select the three isles of this
    /// group.
    /// </summary>
    public BridgeAchievement SlopeMania_Isle1_Car;
    public BridgeAchievement SlopeMania_Isle1_Truck;
    public BridgeAchievement SlopeMania_Isle1_Juggernaut;
    public BridgeAchievement SlopeMania_Isle2_Car;
    public BridgeAchievement SlopeMania_Isle2_Truck;
    public BridgeAchievement SlopeMania_Isle2_Juggernaut;
    public BridgeAchievement SlopeMania_Isle3_Car;
    public BridgeAchievement SlopeMania_Isle3_Truck;
    public BridgeAchievement SlopeMania_Isle3_Juggernaut;

    /// <summary>
    /// This group has no juggernaut fields, so the juggernaut lookup returns null for its regions
    /// 10 to 12.
    /// </summary>
    public BridgeAchievement Dlc2Trains_Isle1_Car;
    public BridgeAchievement Dlc2Trains_Isle1_Truck;
    public BridgeAchievement Dlc2Trains_Isle2_Car;
    public BridgeAchievement Dlc2Trains_Isle2_Truck;
    public BridgeAchievement Dlc2Trains_Isle3_Car;
    public BridgeAchievement Dlc2Trains_Isle3_Truck;

    public BridgeAchievement Winterworld_Isle1_Car;
    public BridgeAchievement Winterworld_Isle1_Truck;
    public BridgeAchievement Winterworld_Isle1_Juggernaut;

    /// <summary>
    /// Threshold for the parcel-rain achievement. As an int it is not a BridgeAchievement, so
    /// GetAchievementList and MemberNames.Set both leave it out.
    /// </summary>
    public int winterworld_ParcelRain_SantaClausExplosionCount = 20;
    public BridgeAchievement Winterworld_ParcelRain;

    public BridgeAchievement Easterworld_Isle1_Car;
    public BridgeAchievement Easterworld_Isle1_Truck;
    public BridgeAchievement Easterworld_Isle1_Juggernaut;

    public BridgeAchievement Halloweenworld_Isle1_Car;
    public BridgeAchievement Halloweenworld_Isle1_Truck;
    public BridgeAchievement Halloweenworld_Isle1_Juggernaut;

    protected override void Awake()
    {
        // A disabled component skips the singleton setup, the naming and the event subscription
        // altogether.
        if(enabled)
        {
            base.Awake();

            // Assigns each non-null IMemberName field its own field name as MemberName; a field
            // still null at this point stays unnamed.
            MemberNames.Set(this);
            PlayerProfile.instance.WinterworldSantaClausExplosionCountChanged += OnWinterworldSantaClausExplosionCountChanged;
        }
    }

    public List<BridgeAchievement> GetAchievementList()
    {
        // The result follows the reflected field order. It can hold null entries for unassigned
        // fields, because MemberList adds every matching field's value.
        return MemberList.GetPublicMembersOfType<BridgeAchievement>(this);
    }

    public BridgeAchievement GetCarLandAchievement(int region)
    {
        // Indices 0 to 4 select the Land fields, 5 to 7 the SlopeMania isles, 8, 9 and 13 the
        // single-isle groups, and 10 to 12 the Dlc2Trains isles. The cases are not in numeric
        // order, so check them by value. Any other index gives null.
        switch(region)
        {
            case 0: return LandWestDoneWithCar;
            case 1: return LandCentralDoneWithCar;
            case 2: return LandRidgeDoneWithCar;
            case 3: return LandEastDoneWithCar;
            case 4: return LandTamasseeDoneWithCar;
            case 5: return SlopeMania_Isle1_Car;
            case 6: return SlopeMania_Isle2_Car;
            case 7: return SlopeMania_Isle3_Car;
            case 10: return Dlc2Trains_Isle1_Car;
            case 11: return Dlc2Trains_Isle2_Car;
            case 12: return Dlc2Trains_Isle3_Car;
            case 8: return Winterworld_Isle1_Car;
            case 9: return Easterworld_Isle1_Car;
            case 13: return Halloweenworld_Isle1_Car;
        }

        return null;
    }

    public BridgeAchievement GetTruckLandAchievement(int region)
    {
        // Uses the same region indices as the car lookup; for example, region 12 returns
        // Dlc2Trains_Isle3_Truck.
        switch(region)
        {
            case 0: return LandWestDoneWithTruck;
            case 1: return LandCentralDoneWithTruck;
            case 2: return LandRidgeDoneWithTruck;
            case 3: return LandEastDoneWithTruck;
            case 4: return LandTamasseeDoneWithTruck;
            case 5: return SlopeMania_Isle1_Truck;
            case 6: return SlopeMania_Isle2_Truck;
            case 7: return SlopeMania_Isle3_Truck;
            case 10: return Dlc2Trains_Isle1_Truck;
            case 11: return Dlc2Trains_Isle2_Truck;
            case 12: return Dlc2Trains_Isle3_Truck;
            case 8: return Winterworld_Isle1_Truck;
            case 9: return Easterworld_Isle1_Truck;
            case 13: return Halloweenworld_Isle1_Truck;
        }

        return null;
    }

    public BridgeAchievement GetJuggernautLandAchievement(int region)
    {
        // Regions 10 to 12 have no case here, so region 11, for example, falls through to null;
        // callers must handle a null achievement.
        switch(region)
        {
            case 0: return LandWestDoneWithJuggernaut;
            case 1: return LandCentralDoneWithJuggernaut;
            case 2: return LandRidgeDoneWithJuggernaut;
            case 3: return LandEastDoneWithJuggernaut;
            case 4: return LandTamasseeDoneWithJuggernaut;
            case 5: return SlopeMania_Isle1_Juggernaut;
            case 6: return SlopeMania_Isle2_Juggernaut;
            case 7: return SlopeMania_Isle3_Juggernaut;
            case 8: return Winterworld_Isle1_Juggernaut;
            case 9: return Easterworld_Isle1_Juggernaut;
            case 13: return Halloweenworld_Isle1_Juggernaut;
        }

        return null;
    }

    private void OnWinterworldSantaClausExplosionCountChanged(int count)
    {
        // Reports on every count change at or above the threshold, not only the first. With the
        // default of 20, a count of 19 reports nothing, while 20, 21 and so on each report with
        // the value 100.
        if(count >= winterworld_ParcelRain_SantaClausExplosionCount)
        {
            Winterworld_ParcelRain.Report(100);
        }
    }
}
