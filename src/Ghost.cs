/*
 * A ghost that stays invisible until a Player-layer collider comes within a radius of 1 of
 * awakeTrigger. It then moves to one of its appear spots and fades in, and only enables its
 * collider once the fade is complete. A restart hides it and re-arms the trigger. A coroutine
 * started at Start keeps jittering the first child, the shell, to random small offsets.
 */
using FentaTia;
using FentaTia.GeekyMath;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ghost : BaseCharacter
{
	[SerializeField]
	private Transform travelPoint;

	[SerializeField]
	private Transform awakeTrigger;

	[SerializeField]
	private Transform[] appearSpots;

	private GameObject ghostShellGO;

	private bool isAppeared;
	private bool wasTriggered;
	bool didPlaySound;

	protected override void Awake()
	{
		base.Awake();
		ghostShellGO = transform.GetChild(0).gameObject;
		// Called here so the ghost starts hidden, with its collider off.
		RestartToBasePos();
	}

	public override void RestartToBasePos()
	{
		base.RestartToBasePos();
		wasTriggered = false;
		isAppeared = false;
		Disappear();
	}

	private void Start()
	{
		StartCoroutine(CR_ProcessGhostEffect());
	}

	private void Update()
	{
		// wasTriggered limits Appear to one call per restart.
		if (wasTriggered)
		{
			return;
		}

		if (Physics2D.OverlapCircle(awakeTrigger.transform.position, 1.0f, 1 << LayerMask.NameToLayer("Player")))
		{
			Appear();
			wasTriggered = true;
		}
	}

	private void Appear()
	{
		if (isAppeared)
			return;

		if (!didPlaySound)
		{
			didPlaySound = true;
			Sound.Play("ghost");
		}

		if (appearSpots.Length > 1)
		{
			transform.position = appearSpots.GetRandomValue().position;
		}
		else
		{
			transform.position = appearSpots[0].position;
		}

		// Children are searched in hierarchy order: the first renderer gets the full fade and the
		// second gets the shell's fade to 0.25 alpha.
		var sr = GetComponentsInChildren<SpriteRenderer>()[0];
		var srShell = GetComponentsInChildren<SpriteRenderer>()[1];
		var c = GetComponent<Collider2D>();
		StartCoroutine(CR_Appear(sr, srShell, c));
	}

	IEnumerator CR_Appear(SpriteRenderer sr, SpriteRenderer srShell, Collider2D c, float appearDuration = 1.0f)
	{
		float t = 0;
		isAppeared = true;
		// isAppeared is cleared by Disappear, for example during a restart, which ends the fade
		// early and hides the ghost again.
		while (t < appearDuration && isAppeared)
		{
			// For example, halfway through a one-second fade the main alpha is 0.5 and the shell
			// alpha is 0.125.
			sr.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, t / appearDuration));
			srShell.color = new Color(1, 1, 1, Mathf.Lerp(0, 0.25f, t / appearDuration));

			t += Time.deltaTime;
			yield return null;
		}

		if (isAppeared)
		{
			sr.color = new Color(1, 1, 1, 1);
			srShell.color = new Color(1, 1, 1, 0.25f);
			c.enabled = true;
		}
		else
		{
			Disappear();
		}
	}

	private void Disappear()
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.color = new Color(0, 0, 0, 0);
		}
		GetComponent<Collider2D>().enabled = false;
		isAppeared = false;
	}

	IEnumerator CR_ProcessGhostEffect()
	{
		var offsetValue = 0.06f;
		var shellTrans = ghostShellGO.transform;
		while (true)
		{
			Vector3 offsetPoint = new Vector3(Random.Range(-offsetValue, offsetValue), Random.Range(-offsetValue, offsetValue), shellTrans.localPosition.z);
			// Vector3 inequality in Unity is approximate, so the step below, which covers about
			// 83% of the gap at 60 frames per second, soon ends this inner loop.
			while (shellTrans.localPosition != offsetPoint)
			{
				shellTrans.localPosition = Vector3.Lerp(shellTrans.localPosition, offsetPoint, Time.deltaTime * 50);
				yield return null;
			}

			yield return null;
		}
	}
}
