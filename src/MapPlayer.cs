/*
 * Tracks whether the player carries nectar and keeps the nectar particle emission in step with
 * that flag. It also shows or hides an overlay effect sprite chosen by index. A static coroutine,
 * run through StartCoroutine, moves a transform along a curve while the animator's "fly" flag is
 * set.
 */
using UnityEngine;
using System.Collections;

public class MapPlayer : MonoBehaviour {
	public AnimationCurve moveTween;
	public AnimationCurve failTween;
	public AnimationCurve danceTween;
	private bool hasNectar;
	public ParticleSystem nectarEffect;
	public SpriteRenderer effectSprite;
	public Sprite[] effectSprites;

	public void Reset() { SetNectar(false); }
	public bool HasNectar() { return hasNectar; }

	public void SetNectar(bool gotNectar) {
		hasNectar = gotNectar;
		var em = nectarEffect.emission;
		em.enabled = gotNectar;
	}

	public static IEnumerator MoveTo(Transform target, Animator animator, Vector3 start, Vector3 end,
		AnimationCurve tween, float tweenTime) {

		target.position = start;
		float startTime = Time.time;
		float t = 0;
		animator.SetBool("fly", true);
		while (Time.time - startTime < tweenTime) { // wait for elapsed time to pass
			// Example: with tweenTime 2, one second in, the curve is sampled at 0.5. Vector3.Lerp
			// clamps the sampled value to 0..1.
			t = tween.Evaluate((Time.time-startTime) / tweenTime);
			target.position = Vector3.Lerp(start, end, t);
			yield return null;
		}
		// The loop exits before sampling exactly 1, so this pins the final position to the curve's
		// end.
		t = tween.Evaluate (1f); // set to the max tween time
		target.position = Vector3.Lerp(start, end, t);
		animator.SetBool("fly", false);
	}

	public void SetEffect(int effect) {
		// -1 hides the overlay; any other value must be a valid index into effectSprites.
		if (effect == -1) {
			effectSprite.enabled = false;
		} else {
			effectSprite.enabled = true;
			effectSprite.sprite = effectSprites[effect];
		}
	}
}
