/*
 * Runs a timed effect on a pooled object. Each enable plays its sound if sounds are on, resets the
 * beam width to startSize, and starts a coroutine. Over maxLifeTime seconds, the coroutine scales
 * or thins the effect, then disables or recycles the object.
 */
using UnityEngine;

using System.Collections;

public class ObjectLifetime : MonoBehaviour
{
	public float maxLifeTime = 0.75f;
	public float startSize = 2;
	public bool justDisablie;
	public bool collapse;

	AudioSource audioEffect;
	float collapseCoef = 0;
	float currentWidth;
	float lifetime;
	float maxBeamPower;
	LineRenderer lr;
	Transform myTransform;

	void Awake()
	{
		audioEffect = GetComponent<AudioSource>();
		lr = GetComponentInChildren<LineRenderer>();
		// Read once before OnEnable overwrites the width with startSize, so this keeps the
		// prefab's width.
		maxBeamPower = (lr == null) ? 0 : lr.startWidth;
		myTransform = transform;
	}


	void OnEnable()
	{
		StartCoroutine(LifeTime());
		if (SettingsManager.enableSounds && audioEffect != null)	audioEffect.Play();
		if(lr != null)
		{
			lr.startWidth = startSize;
			lr.endWidth = startSize;
		}
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator LifeTime()
	{
		lifetime = 0;
		while (lifetime < maxLifeTime)
		{
			lifetime += Time.deltaTime;

			yield return null;

			// With collapse set, scale grows over the first second and shrinks over the last. For
			// example, maxLifeTime 3 at lifetime 2.5 gives startSize·0.5.
			if (collapse && lifetime<1f)
			{
				collapseCoef = lifetime;
				myTransform.localScale = new Vector3(startSize * collapseCoef, startSize * collapseCoef, startSize * collapseCoef);
			}

			if (collapse && lifetime > maxLifeTime - 1)
			{
				collapseCoef = maxLifeTime - lifetime;
				myTransform.localScale = new Vector3(startSize * collapseCoef, startSize * collapseCoef, startSize * collapseCoef);

			}

			// Width falls linearly to zero over the first maxLifeTime − 1 seconds. With
			// maxLifeTime 3 and start width 1, lifetime 1 gives 0.5, and widths below 0.05 snap to
			// 0. At maxLifeTime 1 or less, this never runs.
			if(lr != null && lifetime < maxLifeTime - 1)
			{
				currentWidth = (maxLifeTime-1 - lifetime) / (maxLifeTime-1)  * maxBeamPower;
				if (currentWidth < 0.05f)	currentWidth = 0;

				lr.startWidth = currentWidth;
				lr.endWidth = currentWidth;
			}
		}

		// After lifetime is over recycle pooled object.
		if (justDisablie)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.Recycle();
		}
	}

}
