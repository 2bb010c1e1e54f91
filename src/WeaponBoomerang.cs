/*
 * Throws a boomerang to the right with a single impulse and spins it in step with its horizontal
 * speed. After returnDelay seconds, or on hitting an enemy, it is pulled back toward
 * MikaController. Once it is returning, touching a Player-tagged collider destroys it.
 */
using System.Collections;
using UnityEngine;

public class WeaponBoomerang : MonoBehaviour
{
    [SerializeField] private float speed = 10f;
    [SerializeField] private float returnTime = 7f;
    [SerializeField] private float returnDelay = 0.4f;

    Transform trans;
    Rigidbody2D rb2d;

    private bool canBeAbsorbed = false;
    private float returnDelayTimer;

    void Awake()
    {
        trans = transform;
        rb2d = GetComponent<Rigidbody2D>();
        rb2d.AddForce(Vector2.right * speed);

        Physics2D.IgnoreLayerCollision(10, 12);
    }

    void FixedUpdate()
    {
        //Rotate while flying
        trans.Rotate(Vector3.forward * Time.deltaTime * 200f * rb2d.velocity.x);

        // returnDelayTimer grows by one fixed step per call until it passes returnDelay, and the
        // return then starts here.
        if (!canBeAbsorbed && returnDelayTimer > returnDelay)
        {
            ReturnBoomerang(returnTime);
        }
        else
        {
            returnDelayTimer += Time.fixedDeltaTime;
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        Otaktay o = collider.GetComponent<Otaktay>();
        // The && binds tighter than ||, so a hit counts for an Enemy-tagged collider whose name
        // lacks "LavaPiece", or for any collider with a killable Otaktay.
        if (collider.tag == "Enemy" && !collider.name.Contains("LavaPiece") || (o && o.IsKillable))
        {
            Sound.Play("punch");
            // Random.Range with ints excludes the maximum, so the clip suffix is 1, 2 or 3.
            Sound.Play("mika-death-voice" + Random.Range(1, 4));

            //Return faster since impact
            ReturnBoomerang(returnTime);
        }
        else if (collider.tag == "Player" && canBeAbsorbed)
        {
            Destroy(gameObject);
        }
    }

    void ReturnBoomerang(float travelTime)
    {
        // A hit after the return has started starts no second one.
        if (canBeAbsorbed)
            return;

        canBeAbsorbed = true;

        StartCoroutine(CR_ReturnBoomerang(travelTime));
    }

    IEnumerator CR_ReturnBoomerang(float travelTime)
    {
        float t = 0;

        MikaController mika = FindObjectOfType<MikaController>();

        if (mika == null)
            yield break;

        Transform mikaTrans = mika.transform;

        if (!mikaTrans)
        {
            Destroy(gameObject, 0.25f);
            yield break;
        }

        while (t < travelTime)
        {
            float nt = t / travelTime;
            // The lerp factor grows from 0 toward 1 over travelTime, so each frame covers a larger
            // share of the remaining gap; with a travelTime of 7, at 3.5 s a frame closes half of
            // it.
            trans.position = Vector3.Lerp(trans.position, mikaTrans.position, nt);
            t += Time.deltaTime;
            yield return null;
        }
    }
}
