/*
 * Base for killable level characters: it records the start position and rotation, can put the
 * character back there, and runs a single death sequence. A hit from a WeaponBoomerang or
 * LavaPiece trigger calls Die. Die spawns the effect and starts CR_Die on the shared
 * Singleton<GeekyExtensions> instance. CR_Die raises OnDie, then either soft-restarts the game for
 * the player or destroys a non-player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FentaTia;
using UnityEngine;

public abstract class BaseCharacter : MonoBehaviour, IKillable
{
	[SerializeField]
	public GameObject deathEffect;

	[SerializeField]
	public Vector2 deathOffset;

	public Vector3 BasePosition { get; protected set; }
	public Quaternion BaseRotation { get; protected set; }
	public event Action<BaseCharacter> OnDie;

	/// <summary>
	/// This field hides Component.transform, and every method here uses it. Subclasses repoint it
	/// after base.Awake so that movement and resets act on another object.
	/// </summary>
	public Transform transform;

	protected Rigidbody2D rb2d;

	public Animator animator;

	protected Vector2 vel;

	protected bool canAttack = true;

	private Coroutine coDie;

	protected virtual void Awake()
	{
		transform = GetComponent<Transform>();
		BasePosition = transform.position;
		BaseRotation = transform.rotation;
		rb2d = GetComponent<Rigidbody2D>();
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Only the position is put back here, not the rotation; the overload below restores both and
	/// also replaces the stored base pose.
	/// </summary>
	public virtual void RestartToBasePos()
	{
		transform.position = BasePosition;
		if (rb2d)
		{
			rb2d.velocity = Vector2.zero;
		}
	}

	public virtual void RestartToBasePos(Vector3 basePos, Quaternion baseRot)
	{
		BasePosition = basePos;
		BaseRotation = baseRot;
		transform.position = basePos;
		transform.rotation = baseRot;
		if (rb2d)
		{
			rb2d.velocity = Vector2.zero;
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.GetComponent<WeaponBoomerang>() || collider.GetComponent<LavaPiece>() != null)
		{
			canAttack = false;
			Die();
		}
	}

	/// <summary>
	/// Each call spawns a death effect at the offset position. coDie allows only one running
	/// sequence, so a second Die call during the delay is ignored.
	/// </summary>
	public virtual void Die(float delay = 0)
	{
		if (deathEffect != null)
		{
			var pos = new Vector3(transform.position.x + deathOffset.x, transform.position.y + deathOffset.y, transform.position.z);
			Instantiate(deathEffect, pos, Quaternion.identity);
		}

		if (coDie == null)
		{
			coDie = Singleton<GeekyExtensions>.Instance.StartCoroutine(CR_Die(delay));
		}
	}

	IEnumerator CR_Die(float delay = 0)
	{
		// Waits one frame first, so with delay 0 the OnDie handlers still run on the next frame
		// and not during the trigger callback.
		yield return null;

		yield return new WaitForSeconds(delay);

		if (OnDie != null)
		{
			OnDie(this);
		}

		// The player object is kept and reactivated for the soft restart. Any other tag is
		// destroyed a frame later.
		if (this.tag == "Player")
		{
			this.gameObject.SetActive(true);
			GameManager.Instance.SoftRestart();
		}
		else
		{
			yield return null;
			if (gameObject != null)
			{
				Destroy(this.gameObject);
			}
		}

		// Clearing the handle lets a restarted player die again.
		coDie = null;
	}
}
