/*
 * Blinks this object's Light. While enabled, a coroutine waits blinkSpeed seconds, sets intensity
 * to 1, waits again, sets it to 0, then starts a fresh copy of itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightBlink : MonoBehaviour {
	float lightOffIntensity = 0f;
	float lightOnIntensity = 1f;
	float blinkSpeed = 1f;
	bool courWork = false;
	float waitTime;

	void OnEnable(){
		StartCoroutine(blink());
	}
	void OnDisable(){
		StopAllCoroutines();
		// Clearing the flag here lets the next enable start a new cycle, since a stopped cycle
		// never reset it.
		courWork = false;
	}
	IEnumerator blink(){
		while(true){
			if(!courWork){
				courWork = true;
				waitTime = 0f;
				while(waitTime < blinkSpeed){
					waitTime += Time.deltaTime;
					yield return null;
				}
				this.GetComponent<Light>().intensity = lightOnIntensity;
				waitTime = 0f;
				while(waitTime < blinkSpeed){
					waitTime += Time.deltaTime;
					yield return null;
				}
				this.GetComponent<Light>().intensity = lightOffIntensity;
				courWork = false;
				StartCoroutine(blink());
			}
			break;
		}

	}
}
