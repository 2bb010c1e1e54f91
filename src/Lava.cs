/*
 * Lava that, after a wait of a quarter of duration, rises from its start height to maxLavalLevel
 * over duration seconds. When a collider under a MikaController touches it, that controller dies
 * and the rise restarts from the start position.
 */
using UnityEngine;
using System.Collections;

public class Lava : MonoBehaviour
{
	public float delay = 2;
	public float duration = 6;
	public float maxLavalLevel = 3.25f;

	private Coroutine lavaRoutine;
	private Vector3 basePos;

	private void Awake()
	{
		basePos = this.transform.position;
		lavaRoutine = StartCoroutine(UpdateRoutine());
	}

	private void ResetState()
	{
		// The running rise is stopped before a new one starts, so two routines never move the lava
		// at once.
		if (lavaRoutine != null)
		{
			StopCoroutine(lavaRoutine);
		}
		this.transform.position = basePos;
		lavaRoutine = StartCoroutine(UpdateRoutine());
	}

	IEnumerator UpdateRoutine()
	{
		float t = 0;
		transform.position = basePos;

		yield return new WaitForSeconds(duration / 4);

		while (t < duration)
		{
			// Only y changes; for example, with duration 6, at t = 3 the lava is halfway from its
			// start height to maxLavalLevel.
			transform.position = Vector3.Lerp(basePos, new Vector3(basePos.x, maxLavalLevel, basePos.z), t / duration);
			t += Time.deltaTime;
			yield return null;
		}
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		MikaController mc = collision.GetComponentInParent<MikaController>();
		if (mc)
		{
			mc.Die();
			ResetState();
		}
	}
}
