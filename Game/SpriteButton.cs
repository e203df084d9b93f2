/*
 * Button whose visual feedback swaps the tk2dSprite frame. Each Feedback state maps to a sprite
 * name, resolved to an id on first access to the sprite, and the enabled state also tints the
 * sprite.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/SpriteButton")]
[RequireComponent(typeof(tk2dSprite))]
public class SpriteButton : Button {
	public string down			= "button_down";
	public string up			= "button_up";
	public string disabled		= "button_disabled";
	public string over			= "button_down";
	
	private int _downSpriteId	= -1;
	private int _upSpriteId		= -1;
	private int _disabledSpriteId	= -1;
	private int _overSpriteId	= -1;
	
	public Color enabledColor  = Color.white;
	public Color disabledColor = Color.white;
	
	private tk2dSprite _sprite;
	/// <summary>
	/// First access fetches the component and resolves all four ids. _sprite is set before
	/// UpdateSpriteIds runs, so its own use of this property does not resolve the ids again.
	/// </summary>
	private tk2dSprite sprite {
		get {
			if (_sprite == null) {
				_sprite = this.GetComponent<tk2dSprite>();
				this.UpdateSpriteIds();
			}
			return _sprite;
		}
		
	}
	
	/// <summary>
	/// The ids are cached, so call this again after changing any sprite name at runtime.
	/// </summary>
	public void UpdateSpriteIds() {
		this._downSpriteId = this.sprite.GetSpriteIdByName(this.down);
		this._upSpriteId = this.sprite.GetSpriteIdByName(this.up);
		this._disabledSpriteId = this.sprite.GetSpriteIdByName(this.disabled);
		this._overSpriteId = this.sprite.GetSpriteIdByName(this.over);
	}
	
	protected override void SetVisualFeedback(Feedback feedback) {
		if (this._sprite == null) {
			this.UpdateSpriteIds();
		}
			
		int spriteId	= -1;
	
		switch(feedback) {
		case Feedback.Down: {
			spriteId		= this._downSpriteId;
			break;
		}
		case Feedback.Up: {
			spriteId		= this._upSpriteId;
			break;
		}
		case Feedback.Over: {
			spriteId		= this._overSpriteId;
			break;
		}	
		case Feedback.Disabled: {
			spriteId		= this._disabledSpriteId;
			break;
		}
		default: {
			Debug.LogWarning("Feedback case not covered!");
			break;
		}
		}	
		// A case not covered by the switch leaves spriteId at -1.
		this.sprite.spriteId = spriteId;
	}
	
	protected override void OnEnabledChanged(bool isEnabled)
	{
		if (isEnabled) {
			sprite.color = enabledColor;	
		}
		else {
			sprite.color = disabledColor;	
		}
	}
}
