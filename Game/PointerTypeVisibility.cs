/*
 * Shows its target only while the manager's last pointer type is listed in visibleOn, rechecked on
 * each change.
 */
using TordeRel;
using System.Collections.Generic;
using UnityEngine;

public class PointerTypeVisibility : Visibility<PointerTypeManager>
{
	public List<PointerTypeManager.PointerType> visibleOn;

	protected override void OnServiceChanged()
	{
		SetVisible(visibleOn.Contains(service.lastPointerType));
	}
}
