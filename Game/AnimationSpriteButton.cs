using UnityEngine;

/// <summary>
/// Implements a simple button that handles its display by animations.
/// <br/>Input events are handled by super class.
/// </summary>
[AddComponentMenu("TordeRel/GUI/Widgets/AnimationSpriteButton")]
[RequireComponent( typeof( Animation ) )]
public class AnimationSpriteButton : SpriteButton {

    public AnimationClip downAnimation;
    public AnimationClip upAnimation;
    public AnimationClip disabledAnimation;
    public AnimationClip overAnimation;

    protected override void Awake() {
        base.Awake();

        // register all available animations to the animation component
        if (downAnimation != null) {
            GetComponent<Animation>().AddClip( downAnimation, downAnimation.name );
        }
        if (upAnimation != null) {
            GetComponent<Animation>().AddClip( upAnimation, upAnimation.name );
        }
        if (disabledAnimation != null) {
            GetComponent<Animation>().AddClip( disabledAnimation, disabledAnimation.name );
        }
        if (overAnimation != null) {
            GetComponent<Animation>().AddClip( overAnimation, overAnimation.name );
        }
    }

    protected override void SetVisualFeedback( Feedback feedback ) {
        //workaround: don't display hover feedback for badge menu buttons
        if ( GameObject.Find( "BadgeMenu" ) != null ){
            return;
        }

        // The base feedback runs first, then the clip plays on top of it.
        base.SetVisualFeedback( feedback );

        switch (feedback) {
	        case Feedback.Down:
	            Play( downAnimation );
	            break;
	        case Feedback.Up:
	            Play( upAnimation );
	            break;
	        case Feedback.Over:
	            Play( overAnimation );
	            break;
	        case Feedback.Disabled:
	            Play( disabledAnimation );
	            break;
	        default:
	            Debug.LogWarning( "Feedback case not covered!" );
	            break;
        }
    }
	
	/// <summary>
	/// Stops any currently playing animation and starts playing/blending the specified animation (if it is not <code>null</code>).
	/// </summary>
	/// <param name="clip">The animation clip to play. If no clip is specified, no new animation is started.</param>
    void Play( AnimationClip clip ) {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().clip = clip;
        if (clip != null) {
            GetComponent<Animation>().Play();
        }
    }
}
