using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the steps of a level's tutorial; a step can start a custom action, named by its id, that
/// another component carries out and confirms.
/// The tutorial runs once, when the level is opened and its profile says it was not passed: the
/// level is in the Tutorial state, the steps are shown one after another, each until its
/// NextButton is pressed or, for a step with a custom action, until ConfirmTutorialStep. After
/// the last step, and when a message's OKButton closes the message, the level goes on in
/// nextMode.
/// </summary>
public class TutorialButtonHandler : ButtonHandler
{
	/// <summary>
	/// The mode the level goes on in when the tutorial ends.
	/// </summary>
	public enum Mode
	{
		Normal,
		Simulate
	}

	public Mode nextMode;

	[Serializable]
	public class Step
	{
		/// <summary>
		/// What the step shows, active while it is the current step.
		/// </summary>
		public GameObject view;

		/// <summary>
		/// The id of the custom action the step starts, e.g. "BuildTutorial"; empty for none.
		/// </summary>
		public string customAction;

		public bool enableUndoButton;
	}

	public Step[] steps = new Step[0];

	public event Action<string> CustomActionStarted;

	/// <summary>
	/// The step being shown; null while no tutorial runs.
	/// </summary>
	public Step current { get; private set; }

	private int _currentIndex = -1;
	private Ingame _ingame;
	private LevelProfile _levelProfile;

	protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx(), GetService(out _ingame));

		_levelProfile = PlayerProfile.instance.GetCurrentLevelProfile();
		if (steps.Length > 0 && _levelProfile != null && !_levelProfile.hasPassedTutorial)
		{
			_ingame.SetTutorialState();
			_ShowStep(0);
		}
	}

	/// <summary>
	/// The custom action of the current step is done: the next step follows.
	/// </summary>
	public void ConfirmTutorialStep()
	{
		if (current != null)
		{
			_NextStep();
		}
	}

	public override void OnButtonPressed(Button button)
	{
		switch (button.name)
		{
			case "NextButton":
				// A step with a custom action waits for its confirmation.
				if (current != null && string.IsNullOrEmpty(current.customAction))
				{
					_NextStep();
				}
				break;
			case "OKButton":
				_ingame.HideMessageBox();
				if (current == null)
				{
					_GoOnInNextMode();
				}
				break;
		}
	}

	public override void OnButtonEntered(Button button)
	{
	}

	public override void OnButtonExited(Button button)
	{
	}

	private void _ShowStep(int index)
	{
		if (current != null)
		{
			current.view.SetActive(false);
		}

		_currentIndex = index;
		current = steps[index];
		current.view.SetActive(true);
		// The undo button follows the step.
		_ingame.SetChanged();

		if (!string.IsNullOrEmpty(current.customAction) && CustomActionStarted != null)
		{
			CustomActionStarted(current.customAction);
		}
	}

	private void _NextStep()
	{
		if (_currentIndex + 1 < steps.Length)
		{
			_ShowStep(_currentIndex + 1);
			return;
		}

		current.view.SetActive(false);
		current = null;
		_currentIndex = -1;
		_levelProfile.hasPassedTutorial = true;
		_GoOnInNextMode();
	}

	private void _GoOnInNextMode()
	{
		if (nextMode == Mode.Simulate)
		{
			_ingame.SetSimulateState();
		}
		else
		{
			_ingame.SetNormalState();
		}
		nextMode = Mode.Normal;
	}
}
