/*
 * Serializable holder that pairs two materials, MaterialColor and VertexColor, so they can be set
 * in the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class BridgeLinkMaterialSet
{
	public Material MaterialColor;

	public Material VertexColor;
}
