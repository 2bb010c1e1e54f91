/*
 * Moves the object in a straight line from its start to endPos, with the animator's Run trigger
 * set during the walk and Idle set on arrival. t rises by deltaTime × 0.1 × speed; for example,
 * speed 5 gives 0.5 per second, so the walk takes 2 seconds.
 */
using FentaTia.GeekyMath;
using FentaTia.GeekyInput;
using System.Collections;
using UnityEngine;
using TouchResponse = FentaTia.GeekyTouch.GeekyTouch.TouchResponse;
using System;

public class Bug : MonoBehaviour
{
	[SerializeField, Range(1, 9)]
	public float speed;

	[SerializeField]
	public Transform endPos;

	private Animator animator;

	public bool runBothWays = true;

	private void Awake()
	{
		animator = GetComponentInChildren<Animator>();
	}

	IEnumerator Start()
	{
		animator.SetTrigger("Run");

		float t = 0;
		var posA = transform.position;
		var posB = endPos.position;

		// Vector3.Lerp clamps t to 1, so once t passes 1 the position equals endPos and the loop
		// ends.
		while (!Mathf.Approximately((transform.position - endPos.position).sqrMagnitude, 0.0f))
		{
			transform.position = Vector3.Lerp(posA, posB, t);
			t += Time.deltaTime * 0.1f * speed;
			yield return null;
		}

		animator.SetTrigger("Idle");
	}

}
