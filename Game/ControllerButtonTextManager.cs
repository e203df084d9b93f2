/*
 * Returns a per-platform text for a given id, optionally passed through the localizer. The
 * platform table is chosen once, on the first GetText call, by the same rules as the sprite
 * manager. One specific Android device model gets the Android table and other platforms get their
 * own, with anything unmatched falling back to the first entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TordeRel;

public class ControllerButtonTextManager : SingletonInitializationBehaviour<ControllerButtonTextManager> 
{
	#region Enums
	public enum ElementIdentifiers 
	{
		Left_Stick_X,
		Left_Stick_Y,
		Right_Stick_X,	
		Right_Stick_Y,
		
		Action_Bottom_Row_1,
		Action_Bottom_Row_2,
		Action_Bottom_Row_3,
		Action_Top_Row_1,
		Action_Top_Row_2,
		Action_Top_Row_3,
		Left_Shoulder_1,
		Left_Shoulder_2,
		Right_Shoulder_1,
		Right_Shoulder_2,
		Center_1,
		Center_2,
		Center_3,
		Left_Stick_Press,
		Right_Stick_Press,
		
		DPad_Up,
		DPad_Right,
		DPad_Down,
		DPad_Left
    }
	#endregion

	#region PlatformTextContainer Class
	[Serializable]
	public class PlatformTextContainer
    {
		public PlatformHelper.Platform platform;
		public List<PlatformTextElement> elements = new List<PlatformTextElement>();
    }
	#endregion

	#region PlatformTextElement Class
	[Serializable]
	public class PlatformTextElement 
	{
		#region Variables
		public string id;
		public string text;
		/// <summary>
		/// When set, text serves as the key for Localizer.Text rather than being returned as it is.
		/// </summary>
		public bool localize;
		#endregion
    }
	#endregion

	#region Variables
	[SerializeField]
	private List<PlatformTextContainer> platforms = new List<PlatformTextContainer>() 
	{
        new PlatformTextContainer()
    };

	private static PlatformTextContainer selectedContainer;
	private static bool isInitialized;
	#endregion
	
	#region Public 
	public static string GetText(string id) {
		Initialize();

		// Ids are compared exactly and the first match wins, so a duplicate id hides later
		// entries; an unknown id returns null.
		PlatformTextElement element = selectedContainer.elements.FirstOrDefault(x => x.id == id);
		if(element == null) return null;
		if(element.localize == true) return Localizer.Text(element.text);
		return element.text;
	}
	#endregion

	#region Privates
	private static void Initialize() {
		if(isInitialized == true) return;
		// The flag is set before choosing, so the table is never chosen again, even if the
		// platforms list changes later.
		isInitialized = true;

		if(PlatformHelper.GetPlatform() == PlatformHelper.Platform.Android) {
			if(SystemInfo.deviceModel.Contains("NVIDIA SHIELD")) 
			{
				selectedContainer = instance.platforms.FirstOrDefault(x => x.platform == PlatformHelper.Platform.Android);
			}

			if(selectedContainer == null)
			{
				selectedContainer = instance.platforms.First();
			}

			return;
		}

		selectedContainer = instance.platforms.FirstOrDefault(x => x.platform == PlatformHelper.GetPlatform());
		if(selectedContainer == null)
		{
			selectedContainer = instance.platforms.First();
		}
	}
	#endregion
}
