/*
 * Holds one recorded link operation and replays it on the BridgeController given at construction:
 * AddLink adds a link of the stored type between the two positions, and RemoveLink removes the
 * link between them.
 */
using UnityEngine;

// Single undo step
public class BridgeConstructionStep {
    public enum Action {
        None,
        AddLink,
        RemoveLink
    };

    public Action action;
    public Vector2 posFrom;
    public Vector2 posTo;
    public BridgeLinkType linkType;
    public BuildTrackMode isTrack;


    BridgeController bridgeController;


    public BridgeConstructionStep(BridgeController bridgeController) {
        this.bridgeController = bridgeController;
    }

    public void Perform() {
        // A step left at Action.None matches no case and does nothing.
        switch (action) {
            case Action.AddLink:
                _AddLink();
                break;

            case Action.RemoveLink:
                _RemoveLink();
                break;
        }
    }

    private void _RemoveLink() {
        bridgeController.RemoveLink( posFrom, posTo, false );
    }

    private void _AddLink() {
        bridgeController.AddLink( linkType, posFrom, posTo, isTrack, false, false, false );
    }
}
