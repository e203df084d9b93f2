/*
 * Forwards two public callbacks unchanged to the Ingame component assigned in the inspector.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/FoldoutAnimationEventForwarder")]
public class FoldoutAnimationEventForwarder : MonoBehaviour
{
    public Ingame ingame;

    void Awake() 
    {
        ReferenceChecker.Check(this.gameObject, ingame);
    }

    public void OnToggleFoldoutButtons()
    {
        ingame.OnToggleFoldoutButtons();
    }

    public void OnToggleButtonsUnderFoldout()
    {
        ingame.OnToggleButtonsUnderFoldout();
    }
}
