/*
 * Hangs a spider on a spring joint whose distance is lengthened when the player enters a trigger
 * circle, which drops the spider, while a line renderer draws the web from a fixed anchor to the
 * body. With autoHide the spider is pulled back and the trigger removed so it cannot drop again.
 * Restart and death restore or disable the joint, web and trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spider : BaseCharacter
{
    LineRenderer spiderWeb;
    Vector3 spiderWebStartPos;

    public Transform triggerPoint, spiderBodyTrans;
    SpringJoint2D springJoint2d;
    public float spiderYDistance = 3.75f;
    float baseDistance;
    public float appearanceTime = 1f;

    Transform baseTriggerPoint;
    bool isVisible;
    public bool autoHide;
    bool isHidden = true;

    protected override void Awake()
    {
        base.Awake();
        InitializeComponents();
        // The web's start point is fixed at the first child's position at load time.
        spiderWeb.SetPosition(0, transform.GetChild(0).transform.position);
        baseDistance = springJoint2d.distance;
        // Kept because Hide clears triggerPoint and restart has to put it back.
        baseTriggerPoint = triggerPoint;
    }

    void InitializeComponents()
    {
        // The class's transform now refers to the spider body, so the base position and rotation
        // are recorded from the body.
        transform = spiderBodyTrans;
        BasePosition = transform.position;
        BaseRotation = transform.rotation;
        rb2d = GetComponentInChildren<Rigidbody2D>();
        spiderWeb = GetComponentInChildren<LineRenderer>();
        springJoint2d = GetComponentInChildren<SpringJoint2D>();
    }

    void Update()
    {
        // Zeroed on every frame so the body hangs upright.
        rb2d.rotation = 0;
        if (triggerPoint != null)
        {
            if (Physics2D.CircleCast(triggerPoint.position, 0.2f, Vector2.zero, 0.1f, 1 << LayerMask.NameToLayer("Player")))
            {
                // The delay is appearanceTime minus 1 s, which is 0 with the default of 1.
                StartCoroutine(CR_DelayedAppearance(appearanceTime - 1));

                if (autoHide)
                {
                    // Clearing isHidden lets the scheduled Hide act; it restores the joint length
                    // and clears triggerPoint, ending further casts.
                    isHidden = false; Invoke("Hide", appearanceTime);
                }
            }
        }
        spiderWeb.SetPosition(1, transform.GetChild(0).position);
    }

    IEnumerator CR_DelayedAppearance(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The sound plays once per life; isVisible is cleared on restart.
        if (!isVisible) { isVisible = true; Sound.Play("spider"); }
        springJoint2d.distance = spiderYDistance;
    }

    void Hide()
    {
        if (isHidden) return;
        springJoint2d.distance = baseDistance;
        triggerPoint = null;
    }

    public override void RestartToBasePos()
    {
        base.RestartToBasePos();
        isVisible = false;
        StopAllCoroutines();
        // Cancels a pending Hide so it cannot pull the spider back after the reset.
        CancelInvoke("Hide");
        springJoint2d.distance = baseDistance;
        triggerPoint = baseTriggerPoint;
    }

    public override void Die(float delay = 0)
    {
        springJoint2d.enabled = false;
        spiderWeb.enabled = false;
        GetComponent<Collider2D>().enabled = false;
        // Adds half a second to the requested delay, so Die() passes 0.5 to the base class.
        base.Die(delay + 0.5f);
    }
}
