/*
 * A raven that sits idle, sometimes turning around, until a Player-tagged collider touches it. It
 * then leaves its parent, plays the crow sound and Fly animation, hides its legs, and flies along
 * dir for lifetime seconds before it is destroyed.
 */
using FentaTia.GeekyInput;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TouchResponse = FentaTia.GeekyTouch.GeekyTouch.TouchResponse;

public class Raven : MonoBehaviour
{
	[SerializeField]
	public AnimationClip animIdle;

	[SerializeField]
	public Animator animator;

	public GameObject legs;

	[SerializeField]
	public Vector2 dir;

	private bool hasFlown;

	public float lifetime = 5;

	public bool doFlip = true, detachOnFly = true;
	bool isIdle = true;

	private void Awake()
	{
		// A random offset in 0–1 stops ravens from playing their idle animation in sync.
		animator.SetFloat("offset", Random.Range(0.0f, 1.0f));
	}

	IEnumerator Start()
	{
		while (isIdle)
		{
			yield return new WaitForSeconds(animIdle.length);

			if (!isIdle)
				yield break;

			// After each idle clip there is a 20% chance of a flip when doFlip is set.
			if (Random.Range(0.0f, 1.0f) >= 0.8f && doFlip)
			{
				Flip();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Player")
		{
			// hasFlown lets only the first player contact start a flight.
			if (hasFlown)
				return;
			hasFlown = true;
			Sound.Play("crow");
			if (transform.parent != null)
			{
				transform.SetParent(null);
			}

			animator.SetTrigger("Fly");
			legs.SetActive(false);
			StartCoroutine(CR_Fly());
		}
	}

	IEnumerator CR_Fly()
	{
		if (!isIdle)
			yield break;

		isIdle = false;

		float duration = lifetime;
		float t = 0;

		while (t < duration)
		{
			// The step is a fixed 0.12 × dir per frame, with x multiplied by the scale's sign so a
			// flipped raven flies the other way; for example, dir (1, 1) with scale x −1 gives
			// (−0.12, 0.12).
			var p = (Vector3)dir * 0.12f;
			p.x *= transform.localScale.x;
			transform.position += p;
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		Destroy(this.gameObject);
		yield break;
	}

	void Flip()
	{
		transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}
}
