/*
 * Shows its target while JointMover holds a selected joint and hides it otherwise.
 */
using UnityEngine;
using TordeRel;

public class JointMovingVisibility : Visibility<JointMover>
{
    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();

        SetVisible(service.isInControl, false);
    }
}
