using TordeRel;
using UnityEngine;

/// <summary>
/// Shows "current / max" link counts, e.g. 14 links of 40 allowed gives "14 / 40".
/// </summary>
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

	int lastLinkCount;

	void Update()
	{
		// Fixed to false, so the renderer is forced off every frame and the refresh below never
		// runs; the text is set only in Start.
		bool framentEnabled = false;
		
		if(_textMesh.GetComponent<Renderer>().enabled != framentEnabled)
		{
			_textMesh.GetComponent<Renderer> ().enabled = framentEnabled;
		}
		
		if(framentEnabled)
		{
			int linkCount = SingletonInitializationBehaviour<BridgeController>.instance.GetTotalLinkCount();
			int maxLinkCount = SingletonInitializationBehaviour<BridgeController>.instance.MaximumAllowedLinks;
			
			// Rewrites the text only when the count changes, to avoid a Commit every frame.
			if(linkCount != lastLinkCount)
				UpdateLinkCount(linkCount, maxLinkCount);
			
			lastLinkCount = linkCount;
		}
	}

	void UpdateLinkCount(int currentLinkCount, int maxLinkCount)
	{
		_textMesh.text = currentLinkCount.ToString() + " / " + maxLinkCount.ToString();
		_textMesh.Commit ();
	}
}
