/*
 * Starts the gamers network at startup and writes a stored startup value when the player's sign-in
 * state changes. The handlers are attached only through RegisterEvents. The flag means repeated
 * register or unregister calls have no further effect, and both are skipped while no network
 * instance exists.
 */
using UnityEngine;
using TordeRel;
using TordeRel.GamersNetwork;
using TordeRel.PlayerPreferences;

public class GamersNetworkInitialisation : SingletonMonoBehaviour<GamersNetworkInitialisation> 
{
    private bool eventsRegistered = false;

    protected void Start() 
    {
        GamersNetwork.Initialize();
    }

    /// <summary>
    /// Unsubscribing here stops the network instance from calling handlers on a destroyed object.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        UnregisterEvents();
    }

    // HELPERS: -------------------------------------------------------------------------------------------------------
    public void RegisterEvents() 
    {
        if(GamersNetwork.DoesInstanceExist() && eventsRegistered == false) 
        {
            eventsRegistered = true;
            GamersNetwork.Instance.OnPlayerAuthenticated += _OnPlayerLoggedIn;
            GamersNetwork.Instance.OnPlayerLoggedOut += _OnPlayerLoggedOut;
        }
    }

    public void UnregisterEvents() 
    {
        if(GamersNetwork.DoesInstanceExist() && eventsRegistered == true) 
        {
            eventsRegistered = false;
            GamersNetwork.Instance.OnPlayerAuthenticated -= _OnPlayerLoggedIn;
            GamersNetwork.Instance.OnPlayerLoggedOut -= _OnPlayerLoggedOut;
        }
    }

    private void _OnPlayerLoggedIn() 
    {
        callOnStartupPrefs.value = 1;
    }

    private void _OnPlayerLoggedOut() 
    {
        callOnStartupPrefs.value = 2;
    }

    private void _OnAuthenticationFailed(string error)
    {
        Debug.Log("AUTH FAILED...");
        callOnStartupPrefs.value = 2;
    }

    public void OnGamersNetworkButtonClicked()
    {
        callOnStartupPrefs.value = 2;
    }

    /// <summary>
    /// Created with this key and a default of 0. Authentication writes 1; logout, a failed
    /// authentication and the network button each write 2.
    /// </summary>
    private Int callOnStartupPrefs = new Int("CallGamersNetworkInitialisationOnStartup", 0);
}
