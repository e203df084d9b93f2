/*
 * Maps an input action name to the sprite and material of the gamepad button bound to it. A
 * serialized list holds one sprite table per platform. On the first lookup, Initialize picks one
 * table and caches it in static state for the rest of the run. GetSprite then walks player 0's
 * enabled joystick maps through Rewired, finds the action's binding that resolves to a gamepad
 * template element, and looks up that element's id in the cached table.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TordeRel;

public class ControllerButtonSpriteManager : SingletonInitializationBehaviour<ControllerButtonSpriteManager> 
{
	#region Enums
	/// <summary>
	/// Lookups compare the integer value of these members with the gamepad template element id, so
	/// their order must match those ids. Inserting or reordering members changes which sprite each
	/// button gets.
	/// </summary>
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

	#region PlatformContainer Class
	[System.Serializable]
	public class PlatformContainer
    {
		public PlatformHelper.Platform platform;
		public List<PlatformElements> elements = new List<PlatformElements>();
    }
	#endregion

	#region PlatformLayout Class
	[System.Serializable]
	public class PlatformElements 
	{
		public ElementIdentifiers identifier;
		public SpriteAndMaterial spriteAndMaterial = new SpriteAndMaterial();
    }
	#endregion
	
	#region SpriteAndMaterial Class
	[System.Serializable]
	public class SpriteAndMaterial 
	{
		public Sprite sprite;
		public Material spriteMaterial;
	}
	#endregion

	#region Variables
	/// <summary>
	/// Starts with one container so the fallback First() has an entry. If the list is emptied in
	/// the inspector, First() throws during Initialize.
	/// </summary>
	[SerializeField]
	private List<PlatformContainer> platforms = new List<PlatformContainer>() 
	{
        new PlatformContainer()
    };

	private static PlatformContainer selectedContainer = null;
	private static bool isInitialized = false;
	/// <summary>
	/// A shared buffer reused across calls; it is cleared at the start of each lookup and filled by
	/// the template.
	/// </summary>
	private static IList<ControllerTemplateElementTarget> _tempTargetList = new List<ControllerTemplateElementTarget>(2);
	#endregion

	#region Public 
	/// <summary>
	/// Returns the sprite of the gamepad element bound to the named action on player 0's last
	/// active joystick, or on the first joystick if none was active. Returns null if there is no
	/// joystick, no gamepad template, no binding, or no sprite entry.
	/// </summary>
	public static SpriteAndMaterial GetSprite(string actionName) 
	{
		Initialize();

		_tempTargetList.Clear();

		Player player = ReInput.players.GetPlayer(0);
		Controller controller = player.controllers.GetLastActiveController(ControllerType.Joystick);
		if (controller == null) controller = player.controllers.Joysticks.FirstOrDefault();
		if (controller == null) return null;

		IGamepadTemplate template = controller.GetTemplate<IGamepadTemplate>();
		if (template == null) return null;

		List<ControllerMap> maps = player.controllers.maps.GetMaps(ControllerType.Joystick, controller.id).Where(x => x.enabled).ToList();
		for(int ii = 0; ii < maps.Count; ++ii) 
		{
			IList<ActionElementMap> actionElementMapsInCurrentMap = maps[ii].AllMaps;
			for(int jj = 0; jj < actionElementMapsInCurrentMap.Count; ++jj) 
			{
				ActionElementMap actionElementMap = actionElementMapsInCurrentMap[jj];
				if(ReInput.mapping.GetAction(actionElementMap.actionId).name != actionName) continue;
				template.GetElementTargets(actionElementMap, _tempTargetList);
				// Only the first binding of the action in this map is tried; if it yields no
				// targets, the search moves on to the next map.
				break;
			}

			if(_tempTargetList.Count > 0) 
			{
				// When there are several targets, only the first one decides the sprite.
				PlatformElements element = selectedContainer.elements.FirstOrDefault(x => (int)x.identifier == _tempTargetList[0].element.id);
				if(element == null) 
				{
					Debug.LogErrorFormat("No sprite definition found for action {0}", actionName);
					return null;
				}

				return element.spriteAndMaterial;
			}
		}

		return null;
	}
	#endregion

	#region Privates
	private static void Initialize() 
	{
		if(isInitialized == true) return;
		isInitialized = true;

		// On Android, only one specific device model looks for the Android table; any other
		// Android device gets the first table.
		if(PlatformHelper.GetPlatform() == PlatformHelper.Platform.Android) 
		{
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
