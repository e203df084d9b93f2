/*
 * Shows a dialog prefab while the cloud-save dialog is open and destroys it once a decision is
 * applied. A Delete decision made after initialization restarts the game: every GameObject is
 * destroyed except those under a root with the name checked below, and then scene 0 is loaded.
 */
using System;
using System.Collections;
using CSFileSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameiCloudDialogEventHandler : iCloudDialogEventHandler
{
	public GameObject dialogPrefab;

	private GameObject dialogInstance;

	public override void OnDialogShown()
	{
		dialogInstance = UnityEngine.Object.Instantiate(dialogPrefab);
	}

	public override IEnumerable OnDecisionApplied(iCloudFileSystemHandler.DialogInfo.Decision decision, bool isAfterInitialization)
	{
		UnityEngine.Object.DestroyImmediate(dialogInstance);
		// A Delete chosen before initialization finishes needs no restart.
		if (decision == iCloudFileSystemHandler.DialogInfo.Decision.Delete && isAfterInitialization)
		{
			RestartGame();
		}
		yield break;
	}

	private void RestartGame()
	{
		Debug.Log("Restarting game");
		foreach (GameObject sceneObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			if (sceneObject.transform.root.name != "prime[31]")
			{
				UnityEngine.Object.Destroy(sceneObject);
			}
			else
			{
				Debug.Log("Leaving " + sceneObject.name + " alive.");
			}
		}
		SceneManager.LoadScene(0);
	}
}
