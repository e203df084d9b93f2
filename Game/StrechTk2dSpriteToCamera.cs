/*
 * Stretches the x scale once in Start by the camera aspect over the image aspect: a 16:9 camera
 * (about 1.78) multiplies x by about 1.34.
 */
using UnityEngine;

public class StrechTk2dSpriteToCamera : MonoBehaviour {
	
	public float ImageAcpectRatio = 1.33f;// 800 / 600
	public Camera TargetCam;
	
	void Start () {

		if(	ImageAcpectRatio != 0f) {
			var scale	= transform.localScale;
			scale.x 	*= (TargetCam.aspect / ImageAcpectRatio);
			transform.localScale	= scale;
		}
	}
	
	void Update () {
		
	}
}
