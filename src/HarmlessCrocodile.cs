/*
 * Moves a harmless crocodile between its starting position and a patrol point over
 * singleTripDuration seconds. If isLooped is set it keeps patrolling, flipping the sprite at each
 * end; otherwise it makes one trip. The first trigger contact plays one of two roar sounds.
 */
using System.Collections;
using FentaTia;
using FentaTia.GeekyMath;
using UnityEngine;

public class HarmlessCrocodile : MonoBehaviour
{
	public Transform crocodileTrans;
	public Transform patrolPointTrans;
	public bool isFacingRight;
	public bool isLooped;

	public GameObject crocodile;
	public string baseTrigger;

	private Vector3 basePosition;
	public float singleTripDuration = 2.0f;

	private Animator animator;
	private bool didRoar;

	private void Awake()
	{
		// The crocodile object's transform replaces any value set on crocodileTrans, and its
		// position at Awake becomes the patrol start.
		crocodileTrans = crocodile.transform;
		basePosition = crocodile.transform.position;
		animator = GetComponentInChildren<Animator>();
		if (!string.IsNullOrEmpty(baseTrigger))
		{
			animator.SetTrigger(baseTrigger);
		}

		if (!patrolPointTrans.IsNull())
		{
			StartCoroutine(CR_Movement(this.basePosition, this.patrolPointTrans.position));
		}
	}

	IEnumerator CR_Movement(Vector3 startPos, Vector3 endPos)
	{
		while (true)
		{
			animator.SetTrigger("Move");
			// Uses basePosition and the patrol point's current position rather than the arguments.
			// The setter skips writing once IsNull() holds for crocodileTrans.
			yield return GeekyMath.Lerp.Vector3(r => { if (!crocodileTrans.IsNull()) crocodileTrans.position = r; }, basePosition, this.patrolPointTrans.position, singleTripDuration);

			if (!isLooped)
			{
				break;
			}

			animator.SetTrigger("Idle");
			// The pause at the patrol point is either one second or none, each with even odds.
			yield return new WaitForSeconds(Random.Range(0, 1.0f) >= 0.5f ? 1 : 0);
			FlipFacing();

			animator.SetTrigger("Move");
			yield return GeekyMath.Lerp.Vector3(r => { if (!crocodileTrans.IsNull()) crocodileTrans.position = r; }, this.patrolPointTrans.position, basePosition, singleTripDuration);
			FlipFacing();
		}
	}

	private void OnTriggerEnter2D(Collider2D c)
	{
		if (!didRoar)
		{
			didRoar = true;
			Sound.Play("crocodile-roar-" + Random.Range(1, 3));
		}
	}

	void FlipFacing()
	{
		isFacingRight = !isFacingRight;
		// Negating the x scale mirrors the sprite; isFacingRight only records the toggle.
		crocodile.transform.localScale = new Vector3(-crocodile.transform.localScale.x, crocodile.transform.localScale.y, crocodile.transform.localScale.z);
	}
}
