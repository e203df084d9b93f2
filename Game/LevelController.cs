/*
 * Holds the rules and money of the loaded bridge level: which materials may be used, the budget,
 * the money left after the bridge's costs, and the score and achievements given when a vehicle
 * passes. Money left is cached in two variants, one for the built bridge and one that also counts
 * the link being placed in the building UI. Both are recomputed through
 * BridgeController.ComputeBridgeCosts only after SetRequireMoneyLeftUpdate marks them stale.
 * NotifyLevelAccomplished records the passing vehicle, which then steers the score methods and the
 * achievement checks, and finally raises Accomplished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TordeRel;
using TordeRel.GamersNetwork;

[AddComponentMenu("TordeRel/Bridge/LevelController")]
public class LevelController : SingletonMonoBehaviour<LevelController>
{
	[SerializeField, Obsolete("Use GetBudget() instead!")]
	private int MoneyTotalAvailable = 100000;
	[SerializeField, Obsolete("Use GetBudget() instead!")]
	private int MoneyTotalAvailableForJuggernaut = 0;
    public bool isWoodAvailable = true;
    public bool isSteelAvailable = true;
    public bool isConcreteAvailable = true;
    public bool isCableAvailable = true;
	public bool isCrazyLevel = false;
	public bool autoSetCameraRegion = true;
	public Rect CameraRegion = new Rect(-10, -10, 20, 20);

	/// <summary>
	/// Per-material counts that ComputeBridgeCosts receives by ref for the built bridge.
	/// wasLevelBuiltWithOriginalMaterials reads them, so its answer reflects the last call that was
	/// given this counter.
	/// </summary>
	protected BridgeLinkCounter _LinkCounts = new BridgeLinkCounter();
	/// <summary>
	/// The same counts, including the link still in the building UI. CanBuildCurrentBuildingUI
	/// fills them, and IsMaximumLinkCountReached and the material check read them.
	/// </summary>
	protected BridgeLinkCounter _LinkCountsBuildingUI = new BridgeLinkCounter();
	/// <summary>
	/// Dirty flags for the two cached money values. Awake and SetRequireMoneyLeftUpdate set both.
	/// </summary>
	private bool _RequireMoneyLeftUpdate = true;
	private bool _RequireMoneyLeftUpdateIncludingBuildingUI = true;
	private int _MoneyLeft = 0;
	private int _MoneyLeftIncludingBuildingUI = 0;
    
	/// <summary>
	/// Vehicle of the last accomplished pass. Its place in the VehicleId order decides the truck
	/// and juggernaut checks used by scoring and achievements.
	/// </summary>
	private VehicleId _levelPassedWithVehicle;

    public event Action<VehicleId> Accomplished;
	
	public int simulatedCount { get; set; }

    private string _flurryPlayEventID;

	/// <summary>
	/// Computed lazily: the first read after the flag is set calls ComputeBridgeCosts, and later
	/// reads return the cached value until SetRequireMoneyLeftUpdate runs again.
	/// </summary>
	public int MoneyLeft
	{
		get
		{
			if (_RequireMoneyLeftUpdate) _UpdateMoneyLeft();
			return _MoneyLeft;
		}
	}

	public int MoneyLeftIncludingBuildingUI
	{
		get
		{
			if (_RequireMoneyLeftUpdateIncludingBuildingUI) _UpdateMoneyLeftIncludingBuildingUI();
			return _MoneyLeftIncludingBuildingUI;
		}
	}

    void Start()
    {
        if (((BridgeConstructorApplication)TordeRelApplication.instance).combineStaticMeshesAtRuntime)
        {
            StaticBatchingUtilityExtensions.CombineAllLighmappedObjects();
        }

        // The timed event name is built from region and level; for example, region 2, level 5
        // gives PlayLevel_R2L5. OnDestroy ends the event under the same name.
        _flurryPlayEventID = string.Format("PlayLevel_R{0}L{1}", RegionLoader.Instance.currentRegion, LevelLoader.Instance.currentLevel);
        Flurry.LogEvent(_flurryPlayEventID, null, true);

        // Set for the lifetime of the level and put back to 0 in OnDestroy.
        PreventSleeping.duration = 40;
    }

    protected override void OnDestroy()
    {
		base.OnDestroy();

        if (Flurry.DoesInstanceExist())
			Flurry.EndTimedEvent(_flurryPlayEventID);

        PreventSleeping.duration = 0;
    }
    

    public void NotifyLevelAccomplished(VehicleId vehicleId)
    {
        this._levelPassedWithVehicle = vehicleId;

        // Arguments are evaluated left to right, so GetTotalScore passes _LinkCounts to
        // ComputeBridgeCosts before wasLevelBuiltWithOriginalMaterials reads it. The last flag is
        // true when an unavailable material was used or the cached money left is negative.
        PlayerProfile.instance.NotifyCurrentLevelAccomplished(vehicleId, GetTotalScore(), !wasLevelBuiltWithOriginalMaterials || MoneyLeft < 0);
        // Achievements are checked only if the achievements singleton exists, and always before
        // any Accomplished listener runs.
        if (Achievements.DoesInstanceExist()) _CheckAchievementsAccomplished();
		if (Accomplished != null) Accomplished(vehicleId);
    }

	private void _CheckAchievementsAccomplished()
	{
        if (RegionLoader.Instance.currentRegion == 0 && LevelLoader.Instance.currentLevel == 0)
        {
            // Special achievement: Build the first level NOT for the requirements

            List<BridgeLinkSaveData> links = BridgeController.instance.GetCurrentBridgeLinks();
            bool isBuiltForReq = false;
            // The first level counts as built for the requirements only with exactly seven links
            // covering all seven listed segments, in either direction. Any other layout reports
            // the achievement.
            if (links != null && links.Count == 7)
            {
                if (_ContainsLink(links, -4, 0, 0, 0)
                    && _ContainsLink(links, -4, 0, -2, 3)
                    && _ContainsLink(links, -2, 3, 0, 0)

                    && _ContainsLink(links, 4, 0, 0, 0)
                    && _ContainsLink(links, 4, 0, 2, 3)
                    && _ContainsLink(links, 2, 3, 0, 0)

                    && _ContainsLink(links, -2, 3, 2, 3)
                    )
                    isBuiltForReq = true;
            }
            if (!isBuiltForReq) Achievements.Instance.FirstLevelNotBuiltForRequirements.Report(100);
        }

        // Score Achievements
        int globalScore = PlayerProfile.instance.GetGlobalScore();
        // The thresholds are independent: a global score of 600000 reports both the 100000 and the
        // 500000 achievement.
        if (globalScore >= 100000) Achievements.Instance.Score100000Reached.Report(100);
        if (globalScore >= 500000) Achievements.Instance.Score500000Reached.Report(100);
        if (globalScore >= 1000000) Achievements.Instance.Score1000000Reached.Report(100);

		bool hasJustPassedRegionWithCars = PlayerProfile.instance.IsRegionAccomplished(RegionLoader.Instance.currentRegion, false);
		bool hasJustPassedRegionWithTrucks = PlayerProfile.instance.IsRegionTruckAccomplished(RegionLoader.Instance.currentRegion, false);
        bool hasJustPassedRegionWithJuggernaut = PlayerProfile.instance.IsRegionJuggernautAccomplished(RegionLoader.Instance.currentRegion, false);

        // Land achievements cascade. A car, truck or juggernaut result reports the car one, truck
        // or juggernaut also reports the truck one, and only juggernaut reports the juggernaut
        // one. A null achievement means the region has none of that kind.
        if (hasJustPassedRegionWithCars || hasJustPassedRegionWithTrucks || hasJustPassedRegionWithJuggernaut)
        {
			var landAchievement = Achievements.Instance.GetCarLandAchievement(RegionLoader.Instance.currentRegion);
			if (landAchievement != null) landAchievement.Report(100);
        }

        if (hasJustPassedRegionWithTrucks || hasJustPassedRegionWithJuggernaut)
        {
			var landAchievement = Achievements.Instance.GetTruckLandAchievement(RegionLoader.Instance.currentRegion);
			if(landAchievement != null)  landAchievement.Report(100);
        }

        if (hasJustPassedRegionWithJuggernaut)
        {
			var landAchievement = Achievements.Instance.GetJuggernautLandAchievement(RegionLoader.Instance.currentRegion);
			if(landAchievement != null) landAchievement.Report(100);
        }

		// All optional levels done
		if(
			PlayerProfile.instance.IsAccomplished(0, 3, false) &&
			PlayerProfile.instance.IsAccomplished(0, 6, false) &&
			PlayerProfile.instance.IsAccomplished(1, 3, false) &&
			PlayerProfile.instance.IsAccomplished(1, 6, false) &&
			PlayerProfile.instance.IsAccomplished(2, 1, false) &&
			PlayerProfile.instance.IsAccomplished(2, 5, false) &&
			PlayerProfile.instance.IsAccomplished(3, 3, false) &&
			PlayerProfile.instance.IsAccomplished(3, 6, false) &&
			PlayerProfile.instance.IsAccomplished(4, 1, false) &&
			PlayerProfile.instance.IsAccomplished(4, 5, false))
		{
            Achievements.Instance.AllOptionalLevelsDone.Report(100);
		}

		// All main levels finished with truck
		if (PlayerProfile.instance.IsDefaultWorldCompletedWithTrucks())
		{
			Achievements.Instance.AllLevelsWithTruckDone.Report(100);
		}

		// Level solved with trucks, with only wood
		if(IsTrucksProvenThisPass() && (isSteelAvailable || isCableAvailable || isConcreteAvailable))
		{
			// Checked only when some non-wood material was available in the level. If the links
			// list is null, allWooden stays true.
			var links = BridgeController.instance.GetCurrentBridgeLinks();
			bool allWooden = true;
			if (links != null)
			{
				foreach (var link in links)
				{
					if(link.linkType != BridgeLinkType.WOOD) allWooden = false;
				}
			}

			if(allWooden) Achievements.Instance.LevelBuiltCompletlyOutOfWoodTruckDone.Report(100);
		}

		// Level solved with trucks with as few money as possible
		if(IsTrucksProvenThisPass() && MoneyLeft >= 3000)
		{
			// The money thresholds are nested, so 20000 left also reports 3000, 10000 and 15000.
			// Everything from 10000 up is skipped in the demo version.
			Achievements.Instance.LevelDoneWith3000Left.Report(100);

			if(MoneyLeft >= 10000 && !TordeRelApplication.instance.isDemoVersion)
			{
				Achievements.Instance.LevelDoneWith10000Left.Report(100);

				if(MoneyLeft >= 15000)
				{
					Achievements.Instance.LevelDoneWith15000Left.Report(100);

					if(MoneyLeft >= 20000)
					{
						Achievements.Instance.LevelDoneWith20000Left.Report(100);

						if(MoneyLeft >= 25000)
						{
							Achievements.Instance.LevelDoneWith25000Left.Report(100);
						}
					}
				}
			}
		}
		// Bridge has at least one broken part
		if (!BridgeController.instance.isBridgeIntact)
		{
			Achievements.Instance.LevelDoneButAtLeastOneElementBroke.Report(100);
		}
	}

    /// <summary>
    /// Looks for a link joining the two grid points in either direction after rounding its end
    /// positions to integers. For example, a link from (-3.9, 0.2) to (0, 0) matches (-4, 0, 0, 0).
    /// </summary>
    bool _ContainsLink(List<BridgeLinkSaveData> links, int x1, int y1, int x2, int y2)
    {
        foreach (BridgeLinkSaveData link in links)
        {
            if (_LinkMatchesEitherDirection(link, x1, y1, x2, y2))
                return true;
        }
        return false;
    }

    bool _LinkMatchesEitherDirection(BridgeLinkSaveData link, int x1, int y1, int x2, int y2)
    {
        return _LinkMatches(link, x1, y1, x2, y2) || _LinkMatches(link, x2, y2, x1, y1);
    }

    bool _LinkMatches(BridgeLinkSaveData link, int x1, int y1, int x2, int y2)
    {
        bool matchesFrom = (Mathf.RoundToInt(link.posFrom.x) == x1 && Mathf.RoundToInt(link.posFrom.y) == y1);
        bool matchesTo = (Mathf.RoundToInt(link.posTo.x) == x2 && Mathf.RoundToInt(link.posTo.y) == y2);
        return matchesFrom && matchesTo;
    }

    /// <summary>
    /// Returns a base value plus a share of the whole budget. The juggernaut budget is used only
    /// when the last pass was by juggernaut and the level enables it.
    /// </summary>
    float GetFixedScore(float baseScore, float perTotalMoney)
    {
		bool isPassedWithJuggernaut = IsJuggernautProvenThisPass();
        return baseScore + perTotalMoney * GetTotalBudget(isPassedWithJuggernaut);
    }

    /// <summary>
    /// Gets the variable score.
    /// </summary>
    float GetVariableScore(float perMoneyLeft)
    {
        // Each call recomputes costs into _LinkCounts. The result is negative when the bridge
        // costs more than the budget; callers clamp the summed variable part at zero.
        int totalMoneyUsed = BridgeController.instance.ComputeBridgeCosts(false, ref _LinkCounts);
		bool isPassedWithJuggernaut = IsJuggernautProvenThisPass();
        int moneyLeft = GetTotalBudget(isPassedWithJuggernaut) - totalMoneyUsed;

        return perMoneyLeft * moneyLeft;
    }

    internal int GetBaseScore()
    {
        // In regions for which Dlc2Trains.IsCurrentRegionOfDlc2Trains is true, all three score
        // factors come from Dlc2Trains instead of BridgeController.
        bool isDlc2 = Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains();

        float baseScore = BridgeController.instance.Score_LevelBase;
        float perTotalMoney = BridgeController.instance.Score_LevelPerTotalMoney;
        if (isDlc2)
        {
            baseScore = Dlc2Trains.Instance.Score_LevelBase;
            perTotalMoney = Dlc2Trains.Instance.Score_LevelPerTotalMoney;
        }

        float fixedScore = GetFixedScore(baseScore, perTotalMoney);

        fixedScore *= 0.5f;        //cut it in half

        float perMoneyLeft = BridgeController.instance.Score_PerMoneyLeft;
        if (isDlc2)
        {
            perMoneyLeft = Dlc2Trains.Instance.Score_PerMoneyLeft;
        }

        float varScore = GetVariableScore(perMoneyLeft);
        // GetVariableScore has run just before this, so the material check reads counts from this
        // same evaluation.
        if (wasLevelBuiltWithOriginalMaterials)
        {
            varScore += fixedScore;  //as cost are cutted in half the fixedScore are added to the score if the level is build with original materials
        }

        // Only the variable part is clamped at zero, so the halved fixed part is always kept.
        // Example: fixed 2000 halves to 1000; 40000 left at 0.1 gives 4000, plus 1000 with
        // original materials, for a total of 6000. A total of 6020 would round to 6000, the
        // nearest multiple of 50.
        float score = fixedScore + Mathf.Max(varScore, 0);
		return Mathf.RoundToInt(score / 50.0f) * 50;
    }

    internal int GetBonusScore()
    {
        int bonusScore = 0;

        // The bonus stays 0 unless the pass was by TRUCK or a vehicle ordered after it.
        if (IsTrucksProvenThisPass())
        {
            bool isDlc2 = Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains();

            float baseScore = BridgeController.instance.Score_LevelBase_Truck;
            float perTotalMoney = BridgeController.instance.Score_LevelPerTotalMoney_Truck;
            if (isDlc2)
            {
                baseScore = Dlc2Trains.Instance.Score_LevelBase_Truck;
                perTotalMoney = Dlc2Trains.Instance.Score_LevelPerTotalMoney_Truck;
            }

            float fixedScore = GetFixedScore(baseScore, perTotalMoney);     // the real score

            // A juggernaut pass adds juggernaut fixed and variable scores on top of the truck
            // ones. These factors always come from BridgeController, even in Dlc2Trains regions.
            if (IsJuggernautProvenThisPass())
            {
                float baseScore_Juggernaut = BridgeController.instance.Score_LevelBase_Juggernaut;
                float perTotalMoney_Juggernaut = BridgeController.instance.Score_LevelPerTotalMoney_Juggernaut;
                
                fixedScore += GetFixedScore(baseScore_Juggernaut, perTotalMoney_Juggernaut);
            }

            fixedScore *= 0.5f;        //cut it in half

            float perMoneyLeft = BridgeController.instance.Score_PerMoneyLeft_Truck;
            if (isDlc2)
            {
                perMoneyLeft = Dlc2Trains.Instance.Score_PerMoneyLeft_Truck;
            }

            float varScore = GetVariableScore(perMoneyLeft);

            if (IsJuggernautProvenThisPass())
            {
                float perMoneyLeft_Juggernaut = BridgeController.instance.Score_PerMoneyLeft_Juggernaut;
          
                varScore += GetVariableScore(perMoneyLeft_Juggernaut);
            }

            if (wasLevelBuiltWithOriginalMaterials)
            {
                varScore += fixedScore;  //as cost are cutted in half the fixedScore are added to the score if the level is build with original materials
            }

            float score = fixedScore + Mathf.Max(varScore, 0);
            bonusScore = Mathf.RoundToInt(score / 50.0f) * 50;
        }
        return bonusScore;
    }
	public int GetTotalScore(int baseScore, int bonusScore)
	{
		return baseScore + bonusScore;
	}
    public int GetTotalScore()
    {
        int baseScore = GetBaseScore();
        int bonusScore = GetBonusScore();

		return GetTotalScore(baseScore, bonusScore);
    }

    /// <summary>
    /// True when no link counted in _LinkCounts uses a material the level disallows. With all four
    /// materials available, this is always true.
    /// </summary>
    public bool wasLevelBuiltWithOriginalMaterials
    {
        get
        {
            return _CheckLinkCountsLimits(_LinkCounts);
        }
    }

    /// <summary>
    /// Compares enum order, so any vehicle at or after TRUCK counts as a truck pass.
    /// HaveTrucksJustPassedThisLevel instead requires exactly TRUCK.
    /// </summary>
    internal bool IsTrucksProvenThisPass() { return this._levelPassedWithVehicle >= VehicleId.TRUCK; }
    internal bool IsJuggernautProvenThisPass() { return this._levelPassedWithVehicle >= VehicleId.JUGGERNAUT; }
	internal bool HaveTrucksJustPassedThisLevel(){ return this._levelPassedWithVehicle == VehicleId.TRUCK; }

	private void _UpdateMoneyLeft()
	{
        // Calculate the real possible money
		int totalMoneyUsed = BridgeController.instance.ComputeBridgeCosts(false, ref this._LinkCounts);
		// Requests the juggernaut budget whenever the level enables the juggernaut, whereas
		// scoring does so only after a juggernaut pass.
		this._MoneyLeft = GetTotalBudget(true) - totalMoneyUsed;

		this._RequireMoneyLeftUpdate = false;
	}

	private void _UpdateMoneyLeftIncludingBuildingUI()
	{
        // Calculate the possible money incl. building UI (NOT used for the simulation!)
		int totalMoneyUsedIncludingBuildingUI = BridgeController.instance.ComputeBridgeCosts(true, ref this._LinkCountsBuildingUI);
		this._MoneyLeftIncludingBuildingUI = GetTotalBudget(true) - totalMoneyUsedIncludingBuildingUI;

		this._RequireMoneyLeftUpdateIncludingBuildingUI = false;
	}


    /// <summary>
    /// Always recomputes the building-UI counts first, so the checks below see the link being
    /// placed. The link cap applies even in free build mode, which otherwise skips the money and
    /// material checks.
    /// </summary>
    public bool CanBuildCurrentBuildingUI()
    {
        _UpdateMoneyLeftIncludingBuildingUI();
		if (IsMaximumLinkCountReached()) return false;
        if (isFreeBuildModeEnabledInCurrentLevel) return true;

		return this._MoneyLeftIncludingBuildingUI >= 0 && this._CheckLinkCountsLimits(this._LinkCountsBuildingUI);
    }

	/// <summary>
	/// True when the links, with the one being built, are more than the level allows (a maximum of
	/// 0 allows any number). The counts are those of the last CanBuildCurrentBuildingUI.
	/// </summary>
	public bool IsMaximumLinkCountReached()
	{
		int maximum = BridgeController.instance.MaximumAllowedLinks;
		// Example: a maximum of 20 with 12 wood and 9 steel links counted gives 21 > 20, so the
		// result is true.
		return maximum > 0 && this._LinkCountsBuildingUI.Values.Sum() > maximum;
	}

	/// <summary>
	/// Only the materials available in the level may be built.
	/// </summary>
	private bool _CheckLinkCountsLimits(BridgeLinkCounter counts)
	{
		if (!isWoodAvailable && counts[BridgeLinkType.WOOD] > 0) return false;
		if (!isSteelAvailable && counts[BridgeLinkType.STEEL] > 0) return false;
		if (!isCableAvailable && counts[BridgeLinkType.CABLE] > 0) return false;
		if (!isConcreteAvailable && counts[BridgeLinkType.CONCRETE] > 0) return false;
		return true;
	}

	/// <summary>
	/// Only marks both cached money values stale. The next read of MoneyLeft or
	/// MoneyLeftIncludingBuildingUI does the recomputation.
	/// </summary>
	public void SetRequireMoneyLeftUpdate()
	{
		this._RequireMoneyLeftUpdate = true;
		this._RequireMoneyLeftUpdateIncludingBuildingUI = true;
	}


	protected override void Awake()
	{
		base.Awake();

		this.SetRequireMoneyLeftUpdate();
        RenderSettings.fog = true;
	}

    private int _levelID = -1;
    int levelID
    {
        get
        {
            if (_levelID < 0)
            {
                _levelID = 0;
            }

            return _levelID;
        }
    }

    private GameObject currentAchievementPopupGUI;

    public void ShowAchievementPopup(BridgeAchievement achievement)
    {
        // Nothing is shown unless the player is authenticated with GamersNetwork. A popup already
        // showing is destroyed first, so at most one exists at a time.
        if(!GamersNetwork.Instance.isPlayerAuthenticated)
            return;
        
        if (currentAchievementPopupGUI)
            Destroy(currentAchievementPopupGUI);


        AudioController.Play ("AchievementUnlocked");
        currentAchievementPopupGUI = Instantiate(BridgeController.instance.achievementPopupGUIPrefab);
        //Find Texts

        tk2dTextMesh[] textMeshes = currentAchievementPopupGUI.GetComponentsInChildren<tk2dTextMesh>();

        tk2dTextMesh titleText, achievedText;

        // The popup is expected to hold two text meshes. If the first is not named
        // Text_AchievementTitle, the second is taken as the title.
        if (textMeshes[0].name == "Text_AchievementTitle") 
        {
            titleText = textMeshes[0];
            achievedText = textMeshes[1];
        } else
        {
            titleText = textMeshes[1];
            achievedText = textMeshes[0];         
        }

        string title = GamersNetwork.GetAchievement(achievement.achievementID).title;
        // Falls back to the achievement id when GamersNetwork returns no title.
        if (title == null) title = achievement.achievementID;
        titleText.text = title;
        titleText.maxChars = 32;
        titleText.Commit();

        achievedText.text = Localizer.Text("LC_Achievement_Unlocked");
        achievedText.maxChars = 32;
        achievedText.Commit();

    }

    public bool IsAchievementPopupShowing()
    {
        // Uses Unity's object-to-bool conversion, which turns false once the popup has been
        // destroyed.
        return currentAchievementPopupGUI;
    }

	public bool isFreeBuildModeEnabledInCurrentLevel
	{
		get
		{
            // A global unlock enables free build everywhere. Otherwise the current level profile's
            // counter must be positive, and a missing profile means disabled.
            if (InAppStoreManager.freeBuildModeUnlocked) return true;

			var profile = PlayerProfile.instance.GetCurrentLevelProfile();
			if (profile == null) return false;
			int ret = 0;
			profile.freeBuildModeUnlocked.Get(ref ret);
			return ret > 0;
		}
	}

	internal int GetTotalBudget(bool getJuggernautBudget)
	{
		int budget = 0;
		// Example: if the juggernaut budget is requested but the level does not enable the
		// juggernaut, MoneyTotalAvailable is used, and if that is 0 the result is 999999.
		if(getJuggernautBudget && Dlc1.Instance.IsJuggernautEnabledInLevel(RegionLoader.Instance.currentRegion, LevelLoader.Instance.currentLevel))
		{
			budget = this.MoneyTotalAvailableForJuggernaut;
		}
		else
		{
			budget = this.MoneyTotalAvailable;
		}

		if(budget == 0) return 999999;           // For debugging or special cases

		return budget;
	}
}
