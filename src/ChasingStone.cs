/*
 * A rolling stone that is pushed sideways by a physics force every physics step until it hits a
 * collider named "platform". The hit stops its audio, plays an impact sound and shakes the camera.
 * The restart keeps the stone in place in the scene "W4Level4" and resets its position elsewhere.
 */
using UnityEngine;

public class ChasingStone : BaseCharacter
{
	[SerializeField]
	bool isMovingRight = true;

	[SerializeField]
	public CameraShake shake;

	[SerializeField]
	float speed = 1.5f;

	public float speedAcceleration = 1.5f;

	private bool isAudioPlayed;
	private bool canMove = true;

	private void FixedUpdate()
	{
		if (canMove)
		{
			// With the defaults 1.5 and 1.5 the force is +3 moving right and −3 moving left.
			var finalSpeed = isMovingRight ? speed : -speed;
			finalSpeed += isMovingRight ? speedAcceleration : -speedAcceleration;
			rb2d.AddForce(Vector2.right * finalSpeed);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider.name == "platform")
		{
			if (GetComponent<AudioSource>())
				GetComponent<AudioSource>().Stop();
			Sound.Play("stone-big-hit");
			if (shake)
				shake.Shake(1, 0.08f, 5);
			canMove = false;
		}
	}

	public override void RestartToBasePos()
	{
		// In "W4Level4" the stone keeps its current position. The body is made kinematic with
		// frozen rotation, its CircleCollider2D is disabled, and its audio is restarted.
		bool canRestartPos = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "W4Level4";
		if (canRestartPos)
		{
			base.RestartToBasePos();
		}
		canMove = true;
		// Velocities are cleared in both branches, so no leftover motion carries over the restart.
		rb2d.velocity = Vector2.zero;
		rb2d.angularVelocity = 0;

		if (!canRestartPos)
		{
			rb2d.freezeRotation = true;
			rb2d.isKinematic = true;
			AudioSource source = GetComponent<AudioSource>();
			if (source)
			{
				source.Play();
			}
			GetComponent<CircleCollider2D>().enabled = false;
		}
	}
}
