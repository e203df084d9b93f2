/*
 * Returns its object through Poolable.Destroy as soon as the tk2dAnimatedSprite on it reports any
 * clip completed. Without that sprite it only logs a warning.
 */
using UnityEngine;
using TordeRel;

[AddComponentMenu("TordeRel/Gfx/DestroyAfterAnimationCompleted")]
public class DestroyAfterAnimationCompleted : MonoBehaviour {
	tk2dAnimatedSprite _sprite;
	
	void Start() {
		this._sprite = GetComponent<tk2dAnimatedSprite>();
		if (this._sprite == null) {
			Debug.LogWarning("Component DestroyAfterAnimationCompleted on object " + gameObject.name + " used without tk2dAnimatedSprite");
			return;
		}
		
		this._sprite.animationCompleteDelegate = this._CompleteDelegate;
		
	}
	
	void _CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Poolable.Destroy(gameObject);
	}
}
