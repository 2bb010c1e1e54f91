/*
 * Moves a platform back and forth between its start position and a destination, pausing at each
 * end. While the player touches it, the character is parented to it so it rides along. Movement
 * starts in Awake only when a destination is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovablePlatform : MonoBehaviour
{
    public Transform destinationTransform;
    public bool isMovingRight = true;
    [Range(1, 5)]
    public float speed = 3f;
    public float pauseDuration = 1f;

    Transform trans, holdingBody;
    Vector3 startPos, endPos;

    void Awake()
    {
        trans = transform;
        startPos = trans.position;
        if (!destinationTransform)
        {
            Debug.LogError("Platform doesn't have destination point in its children.");
            return;
        }
        endPos = destinationTransform.position;

        StartCoroutine(MoveRoutine());
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Colliders named body are ignored, so only the character's other colliders attach and
        // detach it.
        if (collision.gameObject.name == "body")
            return;

        if (collision.tag == "Player")
        {
            // The character's transform is found once and cached.
            if (!holdingBody) // if no holding transform
                holdingBody = collision.GetComponentInParent<MikaController>().transform;
            holdingBody.SetParent(this.transform);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name == "body")
            return;

        if (collision.tag == "Player" && holdingBody)
            holdingBody.parent = null;
    }

    IEnumerator MoveRoutine()
    {
        Vector3 posA = trans.position;
        Vector3 posB = destinationTransform.position;
        float t = 0;
        while (true)
        {
            trans.position = Vector3.Lerp(posA, posB, t);
            // t grows by speed × 0.1 per second, so a speed of 3 takes about 3.3 seconds per trip.
            t += (Time.deltaTime * speed) * 0.1f;

            // With the default isMovingRight of true, t is 0 and the platform sits at startPos, so
            // it first pauses there and then heads for the destination. Each end flips the
            // direction and lerps on from the current position.
            if((Mathf.Approximately((trans.position - posB).sqrMagnitude, 0) && !isMovingRight) || 
                (Mathf.Approximately((trans.position - startPos).sqrMagnitude, 0) && isMovingRight))
            {
                yield return new WaitForSeconds(pauseDuration);
                isMovingRight = !isMovingRight;
                posA = trans.position;
                posB = isMovingRight ? startPos : endPos;
                t = 0;
            }
            yield return null;
        }
    }
}
