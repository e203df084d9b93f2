/*
 * Keeps its object at the cursor snapper's snapped world position, updating each time the snapper
 * reports a change. It forces a fresh snap when enabled, so the position is current right away.
 */
using System.Collections;
using TordeRel;
using UnityEngine;

public class CursorMover : InitializationBehaviour
{
	private CursorPositionSnapper cursorPositionSnapper;

	protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx(), GetService<CursorPositionSnapper>(out cursorPositionSnapper));
	}

	protected override void OnEnableEx()
	{
		base.OnEnableEx();
		cursorPositionSnapper.UpdateElementNow();
	}

	protected override void OnServiceChanged()
	{
		base.OnServiceChanged();
		transform.position = cursorPositionSnapper.snappedCursorPosition_WS;
	}

}
