using TordeRel;

/// <summary>
/// Enables the material buttons below it, named after their material ("SteelButton"), by what the
/// level allows; in free build mode every material may be built.
/// </summary>
public class MaterialButtonsEnabler : SingletonMonoBehaviour<MaterialButtonsEnabler>
{
	private void Start()
	{
		UpdateMaterialButtonsEnableState();
	}

	public void UpdateMaterialButtonsEnableState()
	{
		var level = LevelController.Instance;
		bool freeBuild = level.isFreeBuildModeEnabledInCurrentLevel;
		SetEnabled("WoodButton", freeBuild || level.isWoodAvailable);
		SetEnabled("SteelButton", freeBuild || level.isSteelAvailable);
		SetEnabled("CableButton", freeBuild || level.isCableAvailable);
		SetEnabled("ConcreteButton", freeBuild || level.isConcreteAvailable);
	}

	private void SetEnabled(string buttonName, bool isEnabled)
	{
		var button = transform.Find(buttonName);
		if (button != null) button.GetComponent<Button>().isEnabled = isEnabled;
	}
}
