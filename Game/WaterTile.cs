/*
 * Forwards each render of this water tile to the PlanarReflection and WaterBase found on its
 * parent, or on the tile itself when it has no parent, passing the current camera. When WaterBase
 * quality is Low or below, both calls are skipped.
 */
using UnityEngine;

#pragma warning disable 618, 649
[ExecuteInEditMode]
public class WaterTile : MonoBehaviour {
	public PlanarReflection reflection;
	public WaterBase waterBase;
	
	// Use this for initialization
	public void  Start (){
		AcquireComponents();
	}
	
	/// <summary>
	/// Fills only references left empty in the inspector.
	/// </summary>
	void AcquireComponents (){
		if (!reflection) {
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}
			else
			{
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		if (!waterBase) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>(); 
			}
			else
			{
				waterBase = transform.GetComponent<WaterBase>();
			} 
		}
	}
	
	public void OnWillRenderObject ()
	{
        if (waterBase && waterBase.waterQuality <= WaterBase.WaterQuality.Low)
        {
            return;
        }

        if (reflection)
		{
			reflection.WaterTileBeingRendered (transform, Camera.current);
		}
		
		if (waterBase)
		{		
			waterBase.WaterTileBeingRendered (transform, Camera.current);
		}
	}
}
