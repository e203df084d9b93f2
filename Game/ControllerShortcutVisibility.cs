/*
 * Shows its object only while a controller is the last pointer type and the RewiredButton service
 * listens on the action. When checkInteractability is set, that button must also be pressable.
 * Update polls CanBePressed and re-evaluates when it changes, while forceUpdateEachFrame
 * re-evaluates every frame instead.
 */
using UnityEngine;
using TordeRel;
using System.Collections;


public class ControllerShortcutVisibility : Visibility
{
	public bool checkInteractability = true;

	public bool forceUpdateEachFrame;
	private PointerTypeManager pointerType;
	private RewiredButton actionButton;
	private bool wasInteractable;
	private Ingame _ingame;

	protected override IEnumerable AwakeEx()
	{
		yield return InitializationBehaviour.WaitAll(
			base.AwakeEx(),
			this.GetService(out pointerType, null, false, true, true), 
			this.GetService(out actionButton) ,
			this.TryGetService(out _ingame, null, false)
		);
	}

	void Update()
	{
		if (forceUpdateEachFrame && pointerType != null)
		{
			OnServiceChanged();
			return;
		}
		if (!checkInteractability || pointerType == null || actionButton == null || pointerType.lastPointerType != PointerTypeManager.PointerType.CONTROLLER) return;
		// wasInteractable is only refreshed while a controller is active, so the first controller
		// frame after a switch can re-evaluate against a stale value.
		if (actionButton.CanBePressed != wasInteractable)
		{
			OnServiceChanged();
		}
		wasInteractable = actionButton.CanBePressed;
	}

	protected override void OnServiceChanged ()
	{
		base.OnServiceChanged ();
		if (checkInteractability)
			SetVisible(pointerType.lastPointerType == PointerTypeManager.PointerType.CONTROLLER && (actionButton != null) && actionButton.buttonType.HasFlag(RewiredButton.ButtonType.ListenOnAction) && actionButton.CanBePressed);
		else
			SetVisible(pointerType.lastPointerType == PointerTypeManager.PointerType.CONTROLLER && (actionButton != null) && actionButton.buttonType.HasFlag(RewiredButton.ButtonType.ListenOnAction));
	}
}
