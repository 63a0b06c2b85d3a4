/*
 * Bobs the object around local y = 0. A sine phase advancing at hoverSpeed sets a target height
 * within ±hoverDiap, and the position eases a Time.deltaTime fraction toward it each frame,
 * leaving x and z unchanged.
 */
using UnityEngine;

public class LocalHover : MonoBehaviour
{
	public float hoverSpeed = 1;
	public float hoverDiap = 0.5f;
	float currentLerpTime = 0f;
	float offset = 0f;
	Vector3 targetPosition;

	void OnEnable()
	{
		currentLerpTime = 0f;
	}

	void Update()
	{
		currentLerpTime += Time.deltaTime * hoverSpeed;
		if (currentLerpTime > 2 * Mathf.PI) currentLerpTime = 0f;

		offset = Mathf.Sin(currentLerpTime) * hoverDiap;

		targetPosition = new Vector3(transform.localPosition.x, offset, transform.localPosition.z);

		transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime);
	}

}
