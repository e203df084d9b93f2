/*
 * Creates the gamers network object at startup: the free prefab for a demo build, otherwise the
 * full one, parented under this object. The disable flag and Android choice are copied after
 * Instantiate. An active prefab's Awake therefore runs without them, and only its later Start sees
 * them.
 */
using UnityEngine;
using TordeRel;

public class GamersNetworkInstantiator : SingletonMonoBehaviour<GamersNetworkInstantiator>
{
    private BridgeConstructorApplication myApplication;
    public GameObject gamersNetworkPrefab_FULL;
    public GameObject gamersNetworkPrefab_FREE;
    public bool disableGamersNetwork = false;

    public BridgeConstructorGamersNetwork.AndroidGamersNetworkImplementation androidImplementation;

    protected override void Awake()
    {
        base.Awake();
        myApplication = TordeRelApplication.instance as BridgeConstructorApplication;

        GameObject gnObject;

        if (myApplication.isDemoVersion)
        {
            gnObject = Instantiate(gamersNetworkPrefab_FREE) as GameObject;
        }
        else
        {
            gnObject = Instantiate(gamersNetworkPrefab_FULL) as GameObject;
        }
        gnObject.transform.parent = transform;

        BridgeConstructorGamersNetwork gn = gnObject.GetComponent<BridgeConstructorGamersNetwork>();
        gn.disabled = disableGamersNetwork;
        gn.androidImplementation = androidImplementation;
    }
}
