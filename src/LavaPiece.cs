/*
 * A lava blob that loops forever. It waits, rises travelHeight along upCurve, floats, then falls
 * back with smoothstep easing. On the fall it plays a splash once its world y drops to
 * splashHeight. After postDelay it can destroy itself. Restart stops the cycle, resets the blob
 * and splash, and starts the cycle again.
 */
using FentaTia.GeekyMath;
using System.Collections;
using UnityEngine;

public class LavaPiece : BaseCharacter
{
	public float travelHeight = 2;
	public float splashHeight = -1.4f;

	public float preDelay = 1;
	public float travelTimeUp = 1;
	public float travelTimeDown = 1;
	public float floatingTime = 2;
	public float postDelay = 1;

	public Animator splash;

	public AnimationCurve upCurve;
	public AnimationCurve downCurve;

	public bool autoDestroy;
	public bool destroyOnRestart;
	private float intialPosition;

	protected override void Awake()
	{
		base.Awake();
		// Movement acts on the first child, and BasePosition becomes that child's local position,
		// not a world position.
		transform = transform.GetChild(0).transform;
		BasePosition = transform.localPosition;
	}

	bool didSplash;

	IEnumerator Start()
	{
		while (true)
		{
			yield return new WaitForSeconds(preDelay);
			animator.SetTrigger("Up");

			float t = 0;
			// x is pinned to 0 in local space, so the blob stays centred under its parent while it
			// moves up and down.
			var posA = new Vector3(0, BasePosition.y, BasePosition.z);
			var posB = new Vector3(0, BasePosition.y + travelHeight, BasePosition.z);

			while (t < travelTimeUp)
			{
				float time = t / travelTimeUp;
				Vector3 newPos = Vector3.Lerp(posA, posB, upCurve.Evaluate(time));
				newPos.x = 0;
				transform.localPosition = newPos;

				t += Time.deltaTime;
				yield return null;
			}

			t = 0;

			yield return new WaitForSeconds(floatingTime);

			animator.SetTrigger("Down");

			while (t < travelTimeDown)
			{
				if (!didSplash)
				{
					// Compares the world y with splashHeight; didSplash limits the splash to once
					// per fall.
					if (transform.position.y <= splashHeight)
					{
						splash.gameObject.SetActive(true);
						splash.Play("Splash", -1, 0);
						didSplash = true;
					}
				}

				float time = t / travelTimeDown;
				time = GeekyMath.Lerp.ModifiedLerpTime(time, GeekyMath.Lerp.LerpType.Smoothstep);
				transform.localPosition = Vector3.Lerp(posB, posA, time);
				t += Time.deltaTime;
				yield return null;
			}

			didSplash = false;

			animator.SetTrigger("Idle");

			yield return new WaitForSeconds(postDelay);

			if (autoDestroy)
			{
				StopAllCoroutines();
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Does not call the base version. Destroy takes effect at the end of the frame, so the reset
	/// below still runs.
	/// </summary>
	public override void RestartToBasePos()
	{
		if (destroyOnRestart)
		{
			Destroy(this.gameObject);
		}

		didSplash = false;
		if (splash != null)
		{
			splash.gameObject.SetActive(false);
		}
		transform.localPosition = BasePosition;
		animator.SetTrigger("Idle");

		// StopAllCoroutines affects only this component, so a death sequence already started on
		// the shared singleton keeps running.
		StopAllCoroutines();
		StartCoroutine(Start());
	}
}
