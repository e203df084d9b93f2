/*
 * Chooses which gamers-network implementation component on the same GameObject to register. It
 * takes the debug one when the debug flag is set or the game runs in the editor, and the other one
 * otherwise. A missing component is logged and returned as OtherError instead of being registered.
 */
using UnityEngine;
using TordeRel;
using TordeRel.GamersNetwork;

public class BridgeConstructorGamersNetwork : GamersNetwork
{
    public enum AndroidGamersNetworkImplementation
    {
        GooglePlayGameServices,
        AmazonGameCircle,
    }

    public AndroidGamersNetworkImplementation androidImplementation;

    protected override GamersNetworkError _AddImplementations()
    {
        IGamersNetworkImplementation implementation = null;
        if (useDebugImplementation || Application.isEditor)
        {
            implementation = GetComponent<GamersNetworkImplementation_Debug>();
        }
        else
        {
            implementation = GetComponent<GamersNetworkImplementation_GOG>();
        }

        if (implementation != null)
        {
            AddImplementation(implementation);
            return GamersNetworkError.None;
        }

        Debug.LogError("Implementation not found on game object!");
        return GamersNetworkError.OtherError;
    }
}
