using UnityEngine;
using System.Collections;

/// <summary>
/// A bee in the dance screen's audience; DanceScreenController bounces it on every pre-beat.
/// </summary>
public class CrowdBee : MonoBehaviour {
	public float bounceHeight = 0.3f;

	public IEnumerator Bounce(AnimationCurve tween, float bounceTime) {
		Vector3 rest = transform.localPosition;
		float startTime = Time.time;
		while (Time.time - startTime < bounceTime) { // lift by the curve until the time has passed
			transform.localPosition = rest + new Vector3(0, tween.Evaluate((Time.time - startTime) / bounceTime) * bounceHeight, 0);
			yield return null;
		}
		transform.localPosition = rest;
	}
}
