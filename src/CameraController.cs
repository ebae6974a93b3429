using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour
{
	public static CameraController Instance;

	public Transform cachedTransform;

	private IEnumerator shake;
	private Vector3 shakeOffset;

	void Awake()
	{
		Instance = this;
		cachedTransform = transform;
	}

	public void PlayShake(float duration, float speed, float magnitude)
	{
		// A new shake replaces the running one; the offset is kept apart so the camera always
		// returns to its place.
		if(shake != null)
			StopCoroutine(shake);
		shake = Shake(duration, speed, magnitude);
		StartCoroutine(shake);
	}

	IEnumerator Shake(float duration, float speed, float magnitude)
	{
		float time = 0;
		while(time < duration)
		{
			time += Time.deltaTime;
			float power = magnitude * (1 - time / duration);
			SetOffset(new Vector3(Mathf.Sin(time * speed * 2f) * power, Mathf.Sin(time * speed * 3f) * power, 0));
			yield return null;
		}
		SetOffset(Vector3.zero);
		shake = null;
	}

	void SetOffset(Vector3 offset)
	{
		cachedTransform.localPosition += offset - shakeOffset;
		shakeOffset = offset;
	}
}
