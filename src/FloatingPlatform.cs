/*
 * When a Player-tagged object touches the platform, it waits goDownDelay seconds, eases the
 * SpringJoint2D anchor down to diveValue, waits goUpDelay, and eases it back to the height
 * captured in Awake. The isDiving flag keeps further touches from starting another dive until the
 * whole cycle has finished.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]

public class FloatingPlatform : MonoBehaviour {
	[SerializeField] float goDownDelay = 3f;
	[SerializeField] float goUpDelay = 5f;
	[SerializeField] float goDownDuration = .5f;
	[SerializeField] float goUpDuration = .5f;
	[SerializeField] float diveValue;

	bool isDiving;

	float baseDiveValue;

	SpringJoint2D springJoint2d;

	void Awake ()
	{
		springJoint2d = GetComponent<SpringJoint2D>();
		// The starting anchor height is read once here and is the height each rise returns to.
		baseDiveValue = springJoint2d.anchor.y;
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.gameObject.tag == "Player" && !isDiving) {
			StartCoroutine(CR_Dive());
		}
	}

	IEnumerator CR_Dive ()
	{
		// Random.Range with int bounds excludes the upper bound, so the clip suffix is 1 or 2.
		Sound.Play ("water-splash-" + Random.Range (1, 3));
		
		isDiving = true;

		float time = 0;

		yield return new WaitForSeconds(goDownDelay);

		while (time < goDownDuration) {

			float t = time / goDownDuration;

			// Squaring the normalized time gives an ease-in: halfway through the duration t is
			// 0.25, so the anchor has moved a quarter of the distance.
			t *= t;

			springJoint2d.anchor = new Vector2(0f, Mathf.Lerp(baseDiveValue, diveValue, t));
			
			time += Time.deltaTime;
			
			yield return null;
		}
		
		yield return new WaitForSeconds(goUpDelay);

		time = 0;

		while (time < goUpDuration) {

			float t = time / goUpDuration;

			t *= t;

			springJoint2d.anchor = new Vector2(0f, Mathf.Lerp(diveValue, baseDiveValue, t));
			
			time += Time.deltaTime;
			
			yield return null;
		}
		
		isDiving = false;
	}
}
