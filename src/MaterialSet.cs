/*
 * Holds two Inspector-assigned materials, one for a mesh and one for a laser.
 */
using UnityEngine;

public class MaterialSet : MonoBehaviour
{
	public Material materialMesh;
	public Material materialLaser;
}
