/*
 * Records bridge construction steps with a group id each and replays them newest first, so every
 * step of one group is undone together. Outside any group, each Add takes a fresh id; StartGroup
 * and EndGroup nest through a counter, and while it is above zero added steps share the current
 * id. For example, Add A, StartGroup, Add B, Add C, EndGroup gives ids 1, 2, 2, and one
 * PerformLastStep performs C then B, leaving A.
 */
using UnityEngine;
using System.Collections.Generic;

// Stack for undo operations
public class BridgeConstructionStack {
    private class BridgeConstructionStepWithMetaInfo {
        public readonly BridgeConstructionStep step;
        public readonly int groupId;

        public BridgeConstructionStepWithMetaInfo(BridgeConstructionStep step, int groupId) {
            this.step = step;
            this.groupId = groupId;
        }
    }

    List<BridgeConstructionStepWithMetaInfo> _steps = new List<BridgeConstructionStepWithMetaInfo>();

    int _currentGroupID = 0;
    int _groupRequestCount = 0;

    public int Count {
        get {
            return _steps.Count;
        }
    }

    public void Add( BridgeConstructionStep step ) {
        if (_groupRequestCount == 0) {
            ++_currentGroupID;
        }

        var stepWithMeta = new BridgeConstructionStepWithMetaInfo(step, _currentGroupID);
        _steps.Add(stepWithMeta);
    }

    public bool PerformLastStep() {
        if (_steps.Count > 0) {
            var lastIndex = _steps.Count - 1;
            int groupID = _steps[lastIndex].groupId;
            do {
                _steps[lastIndex].step.Perform();
                _steps.RemoveAt(lastIndex);
                --lastIndex;
            } while (lastIndex >= 0 && _steps[lastIndex].groupId == groupID);
            return true;
        }
        return false;
    }

    public void Clear() {
        _currentGroupID = 0;
        _groupRequestCount = 0;
        _steps.Clear();
    }

    public void StartGroup(bool addToLastGroup = false) {
        _groupRequestCount++;
        // An id of 0 means nothing was grouped since creation or Clear, so a fresh id is taken
        // even when joining the last group was asked.
        if (!addToLastGroup || _currentGroupID == 0){
            ++_currentGroupID;
        }
    }

    public void EndGroup(){
        if (_groupRequestCount > 0) {
            _groupRequestCount--;
        } else {
            Debug.LogWarning("_currentGroupID <= 0 ");
        }
    }

    public BridgeConstructionStack Clone() {
        var clone = new BridgeConstructionStack();
        clone._currentGroupID = _currentGroupID;
        clone._groupRequestCount = _groupRequestCount;

        for (int i = 0; i < _steps.Count; ++i) {
            // Only the list is copied; both stacks hold the same immutable wrapper and step
            // objects.
            clone._steps.Add(_steps[i]);
        }
           
        return clone;
    }
}
