/*
 * Maps each button feedback state to an animation name on the required tk2dAnimatedSprite and
 * plays it; the input events that trigger the feedback come from the Button base class.
 */
using UnityEngine;

/// <summary>
/// Implements a simple button that handles its display by animations.
/// <br/>Input events are handled by super class.
/// </summary>
[AddComponentMenu("TordeRel/GUI/Widgets/AnimatedSpriteButton")]
[RequireComponent(typeof(tk2dAnimatedSprite))]
public class AnimatedSpriteButton : Button {
    public string down = "button_down";
    public string up = "button_up";
    public string disabled = "button_disabled";
    /// <summary>
    /// By default the hover state reuses the same animation name as the pressed state.
    /// </summary>
    public string over = "button_down";

    private tk2dAnimatedSprite _animatedSprite;

    protected override void Awake() {
		base.Awake();
		_animatedSprite = GetComponent<tk2dAnimatedSprite>();
	}

    protected override void SetVisualFeedback (Feedback feedback) {
        string animation = "";
        switch (feedback) {
            case Feedback.Down:
                animation = this.down;
                break;
            case Feedback.Up:
                animation = this.up;
                break;
            case Feedback.Over:
                animation = this.over;
                break;
            case Feedback.Disabled:
                animation = this.disabled;
                break;
            default:
                Debug.LogWarning("Feedback case not covered!");
                break;
        }

        // An unhandled feedback value logs a warning and still reaches Play, with the empty name
        // set above.
        _animatedSprite.Play( animation );
    }
}
