using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This just opens the hidden entry in the options menu. Just put it on a button somewhere in your options menu.
/// The unlock scene will be opened if a user presses that button 5 times within 5 seconds.
/// </summary>
public class UnlockCodeSceneOpener : MonoBehaviour
{
    private int count;
    [SerializeField] private string sceneName;
    private float lastButtonPressTime;
    private float pressTimeFrameSeconds = 5f;
    private int requiredCount = 5;

    public event Action Triggered;

    private void Update()
    {
        // The count survives only while each press comes within 5 seconds of the previous one. The
        // whole sequence may take longer.
        if (Time.realtimeSinceStartup - lastButtonPressTime > pressTimeFrameSeconds)
            count = 0;
    }

    public void OnClick()
    {
        lastButtonPressTime = Time.realtimeSinceStartup;
        count += 1;

        if (count >= requiredCount)
        {
            // Reset before the handlers run, so a further click starts a new sequence.
            count = 0;
            if (Triggered != null)
                Triggered();

            // Records the current scene name before leaving it.
            TordeRel.UnlockCode.ServiceCodeHandling.sceneToLoadOnExit = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene(sceneName);
        }
    }
}
