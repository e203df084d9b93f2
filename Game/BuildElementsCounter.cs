/*
 * Shows the bridge's link count as "current / maximum" in this object's tk2d text, reading both
 * values from the BridgeController singleton. Start writes the text once. After that, Update
 * toggles the mesh and rewrites the text only when the count differs from the previous frame.
 */
using TordeRel;
using UnityEngine;

public class BuildElementsCounter : MonoBehaviour 
{
	tk2dTextMesh _textMesh;

	void Start() 
    {
		_textMesh = GetComponent<tk2dTextMesh>();
		int linkCount = SingletonInitializationBehaviour<BridgeController>.instance.GetTotalLinkCount();
		int maxLinkCount = SingletonInitializationBehaviour<BridgeController>.instance.MaximumAllowedLinks;
		UpdateLinkCount (linkCount, maxLinkCount);

	}

	/// <summary>
	/// Starts at 0, so a count of 0 on the first frame causes no rewrite. Start has already written
	/// that text.
	/// </summary>
	int lastLinkCount;

	void Update()
	{
		// The counter shows, and follows the link count, in levels that limit the links.
		bool isCounterShown = SingletonInitializationBehaviour<BridgeController>.instance.MaximumAllowedLinks > 0;
		
		if(_textMesh.GetComponent<Renderer>().enabled != isCounterShown)
		{
			_textMesh.GetComponent<Renderer> ().enabled = isCounterShown;
		}
		
		if(isCounterShown)
		{
			int linkCount = SingletonInitializationBehaviour<BridgeController>.instance.GetTotalLinkCount();
			int maxLinkCount = SingletonInitializationBehaviour<BridgeController>.instance.MaximumAllowedLinks;
			
			if(linkCount != lastLinkCount)
				UpdateLinkCount(linkCount, maxLinkCount);
			
			lastLinkCount = linkCount;
		}
	}

	void UpdateLinkCount(int currentLinkCount, int maxLinkCount)
	{
		// For example, 7 links with a maximum of 20 gives "7 / 20".
		_textMesh.text = currentLinkCount.ToString() + " / " + maxLinkCount.ToString();
		_textMesh.Commit ();
	}
}
