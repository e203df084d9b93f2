using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TordeRel;

/// <summary>
/// Implements a simple button that handles its display by animations.
/// <br/>Input events are handled by super class.
/// </summary>
[RequireComponent( typeof( Animation ) )]
public class AnimatedMeshButton : Button {

    public AnimationClip downAnimation;
    public AnimationClip upAnimation;
    public AnimationClip disabledAnimation;
    public AnimationClip overAnimation;

    ActiveElement activeButton;
    InactiveElement inactiveButton;

    IEnumerable<T> _FindComponentsRecursive<T>(bool includeInactive = true) {
        // includeInactive defaults to true so disabled child elements are also found.
        return gameObject.GetComponentsInChildren<Component>(includeInactive).OfType<T>();
    }

    T _FindFirstComponentRecursive<T>(bool includeInactive = true) {
        return _FindComponentsRecursive<Component>(includeInactive).OfType<T>().FirstOrDefault();
    }

    protected override void Awake() {
        base.Awake();

        // Both elements are required; SetActive dereferences them without a null check.
        activeButton = _FindFirstComponentRecursive<ActiveElement>();
        inactiveButton = _FindFirstComponentRecursive<InactiveElement>();

        ReferenceChecker.Check( gameObject, activeButton );
        ReferenceChecker.Check( gameObject, inactiveButton );

        // register all available animations to the animation component
        if (downAnimation != null) {
            // Clips are registered under their own names; a missing clip is skipped and plays
            // nothing.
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

    protected override void SetVisualFeedback(Feedback feedback) {
        //workaround: don't display hover feedback for badge menu buttons
        if ( GameObject.Find( "BadgeMenu" ) != null ){
            return;
        }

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
        // Stopping first keeps an earlier clip from continuing when a null clip is requested.
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().clip = clip;
        if (clip != null) {
            GetComponent<Animation>().Play();
        }
    }

	internal void SetActive(bool isActive){
		// Disabling the component stops its input handling while the inactive element is shown.
		enabled = isActive;

        activeButton.gameObject.SetActive( isActive );
		inactiveButton.gameObject.SetActive(!isActive);
	}
}
