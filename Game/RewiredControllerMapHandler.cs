/*
 * Switches every Rewired player so that only the controller maps in the named category are
 * enabled, and remembers that category.
 */
using System.Collections;
using Rewired;
using TordeRel;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class RewiredControllerMapHandler : SingletonInitializationBehaviour<RewiredControllerMapHandler>
{
    public string normalLayout = "Default";
    public string switchLayout = "Nintendo Switch";

    /// <summary>
    /// The category last applied; it is "Menu" until the first call.
    /// </summary>
    string currentControllerMap = "Menu";

    protected override IEnumerable AwakeEx()
    {
        yield return base.AwakeEx();
    }

    public void SetControllerMaps(string map)
    {
        UnityEngine.Debug.LogFormat("[RewiredControllerMapHandler] Setting all players controller maps to " + map.Quoted());

        currentControllerMap = map;
        
        IEnumerable<Player> players = ReInput.players.AllPlayers;
        foreach (var player in players)
        {
            // Disabling everything first means maps from the previous category do not stay active
            // alongside the new ones.
            player.controllers.maps.SetAllMapsEnabled(false);
            player.controllers.maps.SetMapsEnabled(true, map);
        }
    }

}
