/*
 * Writes the per-level free build mode cost from InAppStoreManager into this text mesh once, at
 * Start.
 */
using TordeRel;
using UnityEngine;

public class InAppStoreLevelCostVisualization : MonoBehaviour
{
	void Start () 
    {
		GetComponent<tk2dTextMesh>().text = TordeRel.SingletonMonoBehaviour<InAppStoreManager>.Instance.GetFreeBuildModeCostPerLevel().ToString();
		GetComponent<tk2dTextMesh>().Commit();
	}
}
