/*
 * A networked behaviour whose Start and Update are empty, so it adds no behaviour of its own.
 */
using BeardedManStudios.Network;
using UnityEngine;

public class LevelDetector : NetworkedMonoBehavior
{
	void Start () {
	}
	
	void Update () {
		
	}
}
