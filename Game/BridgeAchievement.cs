using System.Collections.Generic;
using TordeRel;
using UnityEngine;
using TordeRel.GamersNetwork;


[System.Serializable]
public class BridgeAchievement : IMemberName
{
	#region Publics/Serializable
	/// <summary>
	/// Reports, that the achievement was achieved to the percental extend. The achievement is only marked as achieved, if 100% was reported.
	/// </summary>
	public void Report(float percent = 100.0f)
	{
		// When the gaming service singleton or the achievement is missing, nothing happens at all.
		if(!SingletonMonoBehaviour<GamersNetwork>.DoesInstanceExist())
		{
			return;
		}

		var achievement = GamersNetwork.GetAchievement(achievementID);
		if(achievement == null)
		{
			return;
		}
		
		// Reports only progress higher than what the gaming service already holds, so repeated or
		// lower reports send nothing, show no popup and log no event.
		if (achievement.percent < percent)
		{
			GamersNetwork.ReportAchievement(achievementID, percent);

            //Show Unlock-Popup
            if (SingletonMonoBehaviour<LevelController>.DoesInstanceExist())
                SingletonMonoBehaviour<LevelController>.Instance.ShowAchievementPopup(this);

            //Flurry-Tracking
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("id", achievementID);
            Flurry.LogEvent("Achievement", param, false);

            Debug.Log(string.Format("Achievement: {0} {1}%", achievementID, Mathf.RoundToInt(percent)));
		}
	}

	public string MemberName { get; set; }
	#endregion
	public string achievementID { get { return MemberName; } }
}
