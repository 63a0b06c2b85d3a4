/*
 * Instantiates the assigned menu prefab as soon as this object wakes.
 */
using UnityEngine;

public class MenuCreator : MonoBehaviour {

	public GameObject menuPrefab;
	void Awake () {
	
		Instantiate(menuPrefab);

	}
}
