/*
 * A crocodile enemy. When isChasing is set, it sets the Chase trigger and is pushed right by a
 * force of speed every physics step. A quarter second after start it plays one of two roar sounds.
 */
using FentaTia.GeekyMath;
using System.Collections;
using UnityEngine;

public class Crocodile : BaseCharacter
{
	public bool isChasing;

    public float speed = 3.0f;

	IEnumerator Start()
	{
		if (isChasing)
		{
            animator.SetTrigger("Chase");
		}

		yield return new WaitForSeconds(0.25f);

		Sound.Play("crocodile-roar-" + Random.Range(1, 3));
	}

	private void FixedUpdate()
	{
		if (isChasing)
		{
            rb2d.AddForce(Vector2.right * speed);
		}
	}

	protected override void OnTriggerEnter2D(Collider2D c)
	{
		// The base call applies the boomerang and lava kill rule. This override only adds the
		// attack sound on player contact.
		base.OnTriggerEnter2D(c);

		if (c.tag == "Player")
		{
			Sound.Play("crocodile-attack");
		}
	}
}
