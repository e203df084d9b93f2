using System;
using UnityEngine;

/// <summary>
/// Runs the steps of a level's tutorial; a step can start a custom action, named by its id, that
/// another component carries out and confirms.
/// </summary>
public class TutorialButtonHandler : MonoBehaviour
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

	public class Step
	{
		public bool enableUndoButton;
	}

	public event Action<string> CustomActionStarted;

	/// <summary>
	/// The step being shown; null while no tutorial runs.
	/// </summary>
	public Step current { get; private set; }

	public void ConfirmTutorialStep()
	{
		throw new NotImplementedException("Level tutorial: the tutorial steps are not known yet.");
	}
}
