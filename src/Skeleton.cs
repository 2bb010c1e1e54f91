/*
 * Hides a skeleton arm underground until the player reaches a trigger point, then raises the arm
 * with a dirt effect while fading the sprite in. The rise happens once per life; with autoHide it
 * sinks and fades out again after a pause. RestartToBasePos stops any running motion and restores
 * the hidden starting state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Skeleton : BaseCharacter
{
    public Transform armTrans, trigPointTrans;
    public float rotationAngle;

    public Animator dirt;
    public SpriteRenderer sr;

    public float appearTime = 0.5f, autohideTime = 1f;
    public bool autoHide;

    bool isAppearing;
    Vector3 baseArmLocalPos;
    bool hasAppeared;

    protected override void Awake()
    {
        base.Awake();
        // Saved so RestartToBasePos can put the arm back below ground.
        baseArmLocalPos = armTrans.localPosition;
        if (!sr) sr = GetComponent<SpriteRenderer>();
        sr.color = new Color(1, 1, 1, 0);
        dirt.gameObject.SetActive(false);
    }

    void Update()
    {
        // A zero-direction raycast acts as a point test on the Player layer, so Appear is called
        // on every frame the player overlaps the trigger point.
        if (Physics2D.Raycast(trigPointTrans.position, Vector2.zero, 0.1f, 1 << LayerMask.NameToLayer("Player")))
        {
            Appear(appearTime);
        }
    }

    void Appear(float duration)
    {
        // The dirt object is reactivated on every call, even after the arm has risen.
        dirt.gameObject.SetActive(true);
        if (isAppearing) return;
        // hasAppeared limits the rise to once until RestartToBasePos clears it.
        if (!hasAppeared) { Sound.Play("stone-small-hit"); StartCoroutine(CR_Appear(duration)); }
    }

    IEnumerator CR_Appear(float duration)
    {
        float time = 0;
        // The arm rises to a local y of 0.75 whatever its starting height.
        Vector3 startPos = armTrans.localPosition; Vector3 endPos = new Vector3(startPos.x, 0.75f, startPos.z);
        isAppearing = true;
        if (dirt) dirt.SetTrigger("fly");
        while (time < duration)
        {
            float t = time / duration;
            // Squaring eases the motion in, so halfway through the time the arm has covered a
            // quarter of the distance.
            t *= t;
            armTrans.localPosition = Vector3.Lerp(startPos, endPos, t);
            sr.color = Color.Lerp(sr.color, Color.white, t);
            time += Time.deltaTime;
            yield return null;
        }
        isAppearing = false;
        hasAppeared = true;
        if (autoHide) { StartCoroutine(CR_Disappear()); }
    }

    IEnumerator CR_Disappear()
    {
        // With autohideTime 1 the arm waits 1 s, then drops 0.75 and fades to transparent over
        // another 1 s.
        yield return new WaitForSeconds(autohideTime);
        float time = 0;
        Vector3 startPos = armTrans.localPosition; Vector3 endPos = new Vector3(startPos.x, startPos.y - 0.75f, startPos.z);
        while (time < autohideTime)
        {
            float t = time / autohideTime;
            t *= t;
            armTrans.localPosition = Vector3.Lerp(startPos, endPos, t);
            sr.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), t);
            time += Time.deltaTime;
            yield return null;
        }
    }

    public override void RestartToBasePos()
    {
        base.RestartToBasePos();
        hasAppeared = false;
        // Stops a running rise or sink so it cannot overwrite the reset values below.
        StopAllCoroutines();
        if (dirt.isActiveAndEnabled) dirt.SetTrigger("idle");
        armTrans.localPosition = baseArmLocalPos;
        sr.color = new Color(1, 1, 1, 0);
        isAppearing = false;
    }
}
