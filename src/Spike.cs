/*
 * Holds a spike still with zero gravity until the player has entered its trigger TriggerAtCount
 * times, then lets it fall after a delay. Each collision plays a hit sound and shakes the camera.
 * Restart clears the count and holds the spike still again.
 */
using System.Collections;
using UnityEngine;

public class Spike : BaseCharacter
{
    public Transform triggerTrans;
    public float delay;
    int collisionsAmount;
    bool isDelayedCollision;

    /// <summary>
    /// Shared by every spike and looked up from the main camera only once.
    /// </summary>
    private static CameraShake shake;
    bool isHitting;

    public float activeGravityScale = 1;
    [Range(1, 10)]
    public int TriggerAtCount = 1;

    protected override void Awake()
    {
        base.Awake();
        if (!shake)
        {
            shake = Camera.main.GetComponent<CameraShake>();
        }
        rb2d.gravityScale = 0;
    }

    void Update()
    {
        if (Physics2D.CircleCast(triggerTrans.position, 0.1f, Vector2.zero, 0.01f, 1 << LayerMask.NameToLayer("Player")))
        {
            // isHitting makes only the frame the player enters count, not every frame spent
            // inside.
            if (isHitting) return;
            isHitting = true;
            // The coroutine increments collisionsAmount before its first yield, so the count is
            // already updated for the check below; with TriggerAtCount 3 the third entry starts
            // the fall.
            if (TriggerAtCount > 1) StartCoroutine(CR_DelayedCollisionDetection(1));
            if ((collisionsAmount >= TriggerAtCount && TriggerAtCount > 1) || TriggerAtCount < 2)
            {
                StartCoroutine(CR_ActivateWithDelay(delay));
            }
        }
        else if (isHitting) isHitting = false;
    }

    IEnumerator CR_ActivateWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The spike falls only once gravity is turned back on.
        rb2d.gravityScale = activeGravityScale;
    }

    IEnumerator CR_DelayedCollisionDetection(float delay)
    {
        if (!isHitting) yield break;
        collisionsAmount++;
        yield return new WaitForSeconds(delay);
    }

    void OnCollisionEnter2D(Collision2D c)
    {
        Sound.Play("stone-small-hit");
        // Shakes on every collision, including each later bounce.
        shake.Shake(1, 0.08f, 5);
    }

    public override void RestartToBasePos()
    {
        base.RestartToBasePos();
        StopAllCoroutines();
        isHitting = false;
        collisionsAmount = 0;
        rb2d.gravityScale = 0;
    }
}
