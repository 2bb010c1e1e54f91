/*
 * Tracks whether a Player-tagged collider is inside the trigger. While it is, Climb moves the
 * MikaController to the height of whichever entrance is farther from the given position and keeps
 * its x and z.
 */
using UnityEngine;

public class Ladder : MonoBehaviour {

	[SerializeField] Transform entranceA;
	[SerializeField] Transform entranceB;

	public bool playerIsNear { get; private set; }

	void Awake ()
	{
		playerIsNear = false;
	}

	public void Climb (Vector3 playerPos)
	{
		if (FindObjectOfType<MikaController> () && playerIsNear) {
			// If the player stands nearer entranceB, the distance to A is larger, so the player is
			// placed at A's height.
			FindObjectOfType<MikaController> ().transform.position = (Vector3.Distance (playerPos, entranceA.position) > Vector3.Distance (playerPos, entranceB.position)) ?
				new Vector3 (playerPos.x, entranceA.position.y, playerPos.z) : new Vector3 (playerPos.x, entranceB.position.y, playerPos.z);
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.tag == "Player") {
			playerIsNear = true;
		}
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		if (collider.tag == "Player") {
			playerIsNear = false;
		}
	}
}
