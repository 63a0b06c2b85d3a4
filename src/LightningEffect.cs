/*
 * Draws a flickering lightning bolt with the attached LineRenderer in local space, running along
 * local z for shootDistance. While enabled, a coroutine redraws the bolt every maxLifeTime
 * seconds. After a random number of redraws, it turns the object to a new random pitch and yaw.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(LineRenderer))]
public class LightningEffect : MonoBehaviour {

	public float maxLifeTime = 0.3f;
	public float shootDistance = 2f;
	public int NumberOfSegments = 9;

	public float Randomness = 0.01f;

	public float Radius = 10f;

	public Color StartColor = Color.white;
	public Color EndColor = Color.white;
	int counter;
	int maxCounter;
	LineRenderer lr;

	float hitDistance;
	Vector3 endPoint;
	WaitForSeconds rotateWait;
	WaitForSeconds updateWait;

	void Awake()
	{
		lr = GetComponent<LineRenderer>();
		lr.useWorldSpace = false;
		lr.startColor = StartColor;
		lr.endColor = EndColor;
		// Built once here, so changing maxLifeTime later does not change the redraw interval.
		updateWait = new WaitForSeconds(maxLifeTime);
		counter = 0;
		maxCounter = 3;
	}

	void OnEnable()
	{
		StopAllCoroutines();
		StartCoroutine(UpdateLightning());
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	void RotateLightning()
	{
		transform.localEulerAngles = new Vector3(Random.Range(25f, 45f), Random.Range(0f, 360f), 0f);
	}

	IEnumerator UpdateLightning()
	{
		while (true)
		{
			RenderLightning(shootDistance);
			counter ++;
			// The first turn comes after four redraws. Later ones come after 4 to 7, since the
			// integer Random.Range excludes 7.
			if(counter > maxCounter)
			{
				RotateLightning();
				counter = 0;
				maxCounter = Random.Range(3, 7);
			}

			yield return updateWait;
		}

	}

	void RenderLightning(float dist)
	{
		lr.positionCount = NumberOfSegments;

		Vector2 randomPos = Random.insideUnitCircle * Radius;

		for (int i = 1; i < NumberOfSegments - 1; ++i)
		{

			float z = i * dist / (NumberOfSegments - 1);

			// Inner points follow r·z(1 − z/dist)/2, which is zero at both ends and peaks at the
			// middle. For example, dist 2 and r.x 8 give a 2-unit sideways bulge, plus jitter of
			// up to Randomness.
			float x1 = -randomPos.x * z * z / (2 * dist) + z * randomPos.x / 2;
			float y1 = -randomPos.y * z * z / (2 * dist) + z * randomPos.y / 2;

			lr.SetPosition(i, new Vector3(x1 + Random.Range(Randomness, -Randomness), y1 + Random.Range(Randomness, -Randomness), z));
		}
		lr.SetPosition(NumberOfSegments - 1, new Vector3(0, 0, dist));
	}

}
