/*
 * Adds no members; it inherits the keyword switching and WaterBase requirement from Displace.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(WaterBase))]
public class GerstnerDisplace : Displace {}
