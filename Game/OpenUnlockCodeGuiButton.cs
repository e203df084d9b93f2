/*
 * A button that needs a box collider and ignores visual feedback.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class OpenUnlockCodeGuiButton : Button 
{
	protected override void SetVisualFeedback(Button.Feedback feedback) { }
}
