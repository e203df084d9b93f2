/*
 * Counts button presses and, once five arrive with no gap over five seconds, saves the current
 * scene name as the scene to return to and loads the configured scene.
 */
using UnityEngine;
using TordeRel;

public class OpenUnlockCodeGuiButtonHandler : ButtonHandler 
{
	private int requiredCount = 5;
	private float pressTimeFrameSeconds = 5;
	
	private int count = 0;

	[SerializeField]
	private string sceneName;
	
	private float lastButtonPressTime;
	
	void Update()
	{
		// Real time ignores time scale, so the count still expires while the game is paused.
		if (Time.realtimeSinceStartup - lastButtonPressTime > pressTimeFrameSeconds)
		{
			count = 0;
		}
	}
	
	public override void OnButtonPressed(Button button)
	{
		lastButtonPressTime = Time.realtimeSinceStartup;
		count++;
		if (count >= requiredCount)
		{
			count = 0;
			TordeRel.UnlockCode.ServiceCodeHandling.sceneToLoadOnExit = Application.loadedLevelName;
			
			Application.LoadLevel(sceneName);
		}
	}

	public override void OnButtonEntered(Button button) { }

	public override void OnButtonExited (Button button) { }
}
