using UnityEngine;

public class AtlasReferences : MonoBehaviour 
{
	/// <summary>
	/// The materials.
	/// </summary>
	public Material[] materials;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

}
