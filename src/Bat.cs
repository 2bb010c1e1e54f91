/*
 * A bat enemy with two modes. With no destinationPoint it chases the MikaController object, moving
 * once isMoving is set: at once without a triggerPoint, or once a Player-layer collider enters the
 * trigger circle. With a destinationPoint it flies a Bezier curve toward it while the player stays
 * in the trigger circle. When it arrives it destroys its grandparent. Hits from a Spike kill it
 * only when isKillable is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FentaTia.GeekyMath;
using UnityEngine;

public class Bat : BaseCharacter
{
	public Transform destinationPoint;

	public Transform controlPoint;
	public Transform triggerPoint;

	[SerializeField]
	public float chasingSpeed = 1.0f;

	private SpriteRenderer sr;
	[SerializeField]
	public bool isKillable;

	private bool isMoving;
	private float travelTimer;
	private bool isDead;
	bool didSound;


	protected override void Awake()
	{
		base.Awake();
		sr = GetComponent<SpriteRenderer>();
		// From here on the bat moves and resets its parent object; BasePosition is taken again so
		// it matches that parent.
		this.transform = this.transform.parent;
		BasePosition = this.transform.position;

		isMoving = !triggerPoint ? true : false;
	}

	void Start()
	{
		if (!destinationPoint)
		{
			StartCoroutine(CR_Movement());
		}
	}

	private void OnBecameVisible()
	{
		PlaySound();
	}

	void PlaySound()
	{
		if (!didSound)
		{
			didSound = true;
			// The int overload of Random.Range excludes its maximum, so this picks "bats-1",
			// "bats-2" or "bats-3".
			Sound.Play("bats-" + UnityEngine.Random.Range(1, 4).ToString());
			}
	}

	private void Update()
	{
		if (!triggerPoint)
		{
			return;
		}

		// The circle has a radius of 0.5 around triggerPoint and tests only the Player layer.
		if (Physics2D.OverlapCircle(triggerPoint.position, 0.5f, 1 << LayerMask.NameToLayer("Player")))
		{
			isMoving = true;
			if (destinationPoint)
			{
				// travelTimer grows only on frames where the player is inside the circle, so the
				// flight pauses when the player leaves.
				this.transform.position = GeekyMath.CalculateBezierPoint(travelTimer += Time.deltaTime, BasePosition, destinationPoint.position, controlPoint.position);
			}
		}

		if (destinationPoint && this.transform.position == destinationPoint.position)
		{
			Destroy(this.transform.parent.parent.gameObject);
		}
	}

	protected override void OnTriggerEnter2D(Collider2D collider)
	{
		base.OnTriggerEnter2D(collider);

		// isDead stops a second spike contact from replaying the punch sound and calling Die
		// again.
		if (isKillable && !isDead && collider.GetComponent<Spike>())
		{
			isDead = true;
			Sound.Play("punch");
			Die();
		}
	}

	IEnumerator CR_Movement()
	{
		Transform mikaTrans = FindObjectOfType<MikaController>().transform;
		while (true)
		{
			if (isMoving)
			{
				// Aims half a unit above the player's pivot and moves at most chasingSpeed units
				// per second.
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(mikaTrans.position.x, mikaTrans.position.y + 0.5f, mikaTrans.position.z), chasingSpeed * Time.deltaTime);
			}

			yield return null;
		}
	}

	public override void RestartToBasePos()
	{
		base.RestartToBasePos();
		isMoving = !triggerPoint ? true : false;
		travelTimer = 0;
	}
}
