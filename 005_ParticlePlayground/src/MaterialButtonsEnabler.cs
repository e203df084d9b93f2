using System;
using TordeRel;

/// <summary>
/// Enables the material buttons of a level by what the level and the store allow.
/// </summary>
public class MaterialButtonsEnabler : SingletonMonoBehaviour<MaterialButtonsEnabler>
{
	public void UpdateMaterialButtonsEnableState()
	{
		throw new NotImplementedException("Store: the material buttons unlocked by free building are not known yet.");
	}
}
