using System;

using UnityEngine;
using TordeRel;

/// <summary>
/// Singleton that wraps a BridgeConstructionStack for undo, plus one stored copy that can be
/// restored any number of times. Every change to the stack's contents calls SetChanged; starting or
/// ending a group does not.
/// </summary>
public class UndoStack : SingletonInitializationBehaviour<UndoStack> {

    public event Action OnBeforeUndo;
    public bool Empty { get { return _undoStack.Count <= 0; } }


    BridgeConstructionStack _undoStack = new BridgeConstructionStack();
    BridgeConstructionStack _undoStackStored;


    public void StoreCurrentStack() {
        // Cloning keeps later additions to the live stack out of the stored copy.
        _undoStackStored = _undoStack.Clone();
        SetChanged();
    }
    public void RestorePossibleStack() {
        if (_undoStackStored == null) {
            return;
        }
        // Cloning again leaves the stored copy intact, so it can be restored repeatedly.
        _undoStack = _undoStackStored.Clone();
        SetChanged();
    }


    public void ClearCurrentStack() {
        _undoStack.Clear();
        SetChanged();
    }

    public void AddUndoStep(BridgeConstructionStep step) {
        _undoStack.Add(step);
        SetChanged();
    }
    
    public void StartUndoGroup() {
        _undoStack.StartGroup();
    }

    public void EndUndoGroup() {
        _undoStack.EndGroup();
    }
    
    public bool PerformLastStep() {
        // Raised before every undo attempt, even when the stack is empty.
        OnBeforeUndo.InvokeNullChecked();
        
        bool result = _undoStack.PerformLastStep();
        if (result) {
            SetChanged();
        }
        return result;
    }
}
