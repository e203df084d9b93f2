/*
 * Shows the undo button while the undo stack has entries, or during the tutorial when its current
 * step enables undo.
 */
using UnityEngine;
using System.Collections;
using TordeRel;

public class UndoButtonVisibility : Visibility<UndoStack, Ingame>
{
    private TutorialButtonHandler tutorialButtonHandler;


    public bool tutEnabled
    {
        get
        {
            // False outside the Tutorial state, or when the handler has no current step.
            return service2.currentState == Ingame.State.Tutorial && tutorialButtonHandler.current != null ? tutorialButtonHandler.current.enableUndoButton : false;
        }
    }

    protected override IEnumerable AwakeEx()
    {
        yield return base.AwakeEx();
        tutorialButtonHandler = FindObjectOfType<TutorialButtonHandler>();
    }

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        SetVisible(!service.Empty || tutEnabled);
    }
}
