/*
 * Controls the player character under one-tap control schemes. controlType picks how input becomes
 * movement: UpdateInput reads taps each frame, UpdatePhysics applies velocity each physics step,
 * and UpdateSounds keeps the step and axe loops matched to motion. The weapon is spawned as its
 * own object and counts as returned when its collider enters the character again. Enemy triggers
 * and damage surfaces call Die, which hides the object and hands respawn to the base class.
 * RestartToBasePos then restores the speed, direction and flags captured in Awake.
 */
using FentaTia;
using FentaTia.GeekyInput;
using FentaTia.GeekyAnimation;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MikaController : BaseCharacter
{
    /// <summary>
    /// Each value selects one input scheme. Several share the constant forward run at the end of
    /// UpdatePhysics.
    /// </summary>
    public enum ControlTypes
    {
        Idle,
        RunAttack,
        Jump,
        HoldToRun,
        TapToRun,
        TapToAngle,
        TapToJump,
        RunJump,
        RunStop,
        RunClimb,
        FlyPlatform,
        bossFight
    }

    [Header("Active control type")]
    public ControlTypes controlType;

    [Header("Movement settings")]
    public float runSpeed = 3;
    public float tapForceSpeed = 1;
    public float tapJumpForce = 1;
    public float flyPlatformForce = 2.5f;
    /// <summary>
    /// Die adds half a second to this and passes the sum to the base Die as its delay.
    /// </summary>
    public float respawnDelay;
    /// <summary>
    /// TapToAngle uses this directly as velocity, and each tap flips its y sign. RestartToBasePos
    /// restores the value captured in Awake.
    /// </summary>
    public Vector2 isoRunDirection;

    [Header("Prefabs references")]
    public GameObject rebornEffect;
    public GameObject platformPart;
    public GameObject weaponPrefab;
    public GameObject JumpCanvas;
    public GameObject boomerangBodyPart;
    public AnimationClip jumpAnimation;
    /// <summary>
    /// IsGrounded probes with these circles. The first also places the death effect, so at least
    /// one is needed.
    /// </summary>
    public CircleCollider2D[] legsColliders;

    [Header("Other settings")]
    public bool idleBoomerang;
    /// <summary>
    /// When set, the weapon can be thrown again a quarter second after it returns instead of at
    /// once.
    /// </summary>
    public bool delayedBoomerang;
    public LayerMask whatIsGround;
    public AudioSource sourceSteps, sourceAxe;

    /// <summary>
    /// Design-time run speed. RunStop restores it on release, and respawn resets runSpeed from it,
    /// which also undoes the sign flips made in bossFight.
    /// </summary>
    float runSpeedBase;
    /// <summary>
    /// hasBoomerang is true while the weapon is in hand. isAudioSteps records that the step loop
    /// was started, so Play is not called again every frame.
    /// </summary>
    bool hasBoomerang = true, runBack, isAudioSteps;
    GameObject boomerang;
    Scrollbar JumpBar;
    PolygonCollider2D isoCollider;
    BoxCollider2D boxCollider;
    Vector2 baseIsoRunDirection;
    /// <summary>
    /// Handle to the pending return coroutine, kept so Die can stop it.
    /// </summary>
    Coroutine delayedBoomerandReturn;
    bool isAudioAxe;
	/// <summary>
	/// Set by the scripted jump from a JumpTrigger. While it is true, UpdateInput and UpdatePhysics
	/// do nothing.
	/// </summary>
	bool isJumping;
	/// <summary>
	/// Stops a second enemy trigger from calling Die again; RestartToBasePos clears it.
	/// </summary>
	bool isDying;

    public bool IsDead { get; private set; }
    /// <summary>
    /// When false, Die returns early. It is cleared when the Otaktay death event fires and when a
    /// LevelPortal is entered.
    /// </summary>
    public bool IsKillable { get; set; }

    /// <summary>
    /// Casts each leg circle downward by its own radius against the layer named Ground and returns
    /// true on the first hit. A circle of radius 0.1 therefore detects ground up to 0.1 below its
    /// lowest point.
    /// </summary>
    bool IsGrounded
    {
        get
        {
            for (int i = 0; i < legsColliders.Length; i++)
            {
                if (Physics2D.CircleCast(legsColliders[i].transform.position, legsColliders[i].radius, Vector2.down, legsColliders[i].radius, 1 << LayerMask.NameToLayer("Ground")))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Base values are captured here before any control logic changes them. OnDestroy must undo the
    /// static event subscription so that a destroyed instance is not called.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        InitializeComponents();
        IsKillable = true;
        baseIsoRunDirection = isoRunDirection;
        runSpeedBase = runSpeed;

        Otaktay.OnDie += OnOtaktayDie;
    }

    void OnDestroy()
    {
        Otaktay.OnDie -= OnOtaktayDie;
    }

    /// <summary>
    /// The character stops taking damage and stands still, because in Idle UpdatePhysics zeroes the
    /// velocity every step.
    /// </summary>
    void OnOtaktayDie()
    {
        IsKillable = false;
        controlType = ControlTypes.Idle;
    }

    void Start()
    {
        if (controlType == ControlTypes.Idle)
            animator.SetBool("IdleWithBoomerang", idleBoomerang);

        InitializeControlType();
    }

    void Update()
    {
        // While paused, both audio loops stop and input is skipped. The loop flags are cleared, so
        // UpdateSounds and UpdatePhysics start the loops again after unpausing.
        if (GameManager.Instance.IsPaused)
        {

            if (isAudioSteps)
            {
                isAudioSteps = false;
                sourceSteps.Stop();
            }

            if (isAudioAxe)
            {
                isAudioAxe = false;
                sourceAxe.Stop();
            }

            return;
        }

        UpdateInput();
        UpdateSounds();
    }

    void UpdateSounds()
    {
        // The axe loop plays while the weapon is out in the two throwing schemes and stops as soon
        // as it is back.
        if (!hasBoomerang)
        {
            if (controlType == ControlTypes.RunAttack ||
               controlType == ControlTypes.bossFight)
            {
                if (!isAudioAxe)
                {
                    isAudioAxe = true;
                    sourceAxe.Play();
                }
            }
        }
        if (hasBoomerang && isAudioAxe)
        {
            isAudioAxe = false;
            sourceAxe.Stop();
        }

        // Steps start only when grounded, moving right, in RunAttack or RunClimb. The else branch
        // stops them in any scheme when airborne (TapToAngle excepted), when not moving right, or
        // when paused.
        if (IsGrounded && !GameManager.Instance.IsPaused &&
           (controlType == ControlTypes.RunAttack || controlType == ControlTypes.RunClimb) &&
           rb2d.velocity.x > 0)
        {
            if (rb2d.velocity.x > 0 && !isAudioSteps)
            {
                isAudioSteps = true;
                sourceSteps.Play();
            }
        }
        else if((!IsGrounded && controlType != ControlTypes.TapToAngle) || (rb2d.velocity.x <= 0 && isAudioSteps) || GameManager.Instance.IsPaused)
        {
            isAudioSteps = false;
            if(sourceSteps)
                sourceSteps.Stop();
        }
    }

    void FixedUpdate()
    {
        UpdatePhysics();
    }

    void InitializeComponents()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.mika = this;

        // This replaces the step source assigned in the inspector with this object's own
        // AudioSource.
        sourceSteps = GetComponent<AudioSource>();
        JumpBar = JumpCanvas.GetComponentInChildren<Scrollbar>();
        // Helpers are kept or destroyed according to the scheme set at load, so the jump canvas
        // survives only for Jump and RunJump. JumpBar is fetched before that.
        if (controlType != ControlTypes.Jump && controlType != ControlTypes.RunJump)
            Destroy(JumpCanvas);

        boxCollider = GetComponentInChildren<BoxCollider2D>();
        isoCollider = GetComponentInChildren<PolygonCollider2D>();
        if (controlType == ControlTypes.TapToAngle && isoCollider)
            isoCollider.enabled = true;

        // FlyPlatform starts with downward gravity scaled by flyPlatformForce; holding a tap later
        // inverts it.
        if (controlType == ControlTypes.FlyPlatform)
            rb2d.gravityScale = flyPlatformForce;
        else
            Destroy(platformPart);
    }

    /// <summary>
    /// Starts the run animation for the running schemes but skips the scene at build index 1. It is
    /// called again on respawn and on a JumpTrigger.
    /// </summary>
    public void InitializeControlType()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
            return;

        if (controlType == ControlTypes.RunAttack || controlType == ControlTypes.TapToAngle ||
           controlType == ControlTypes.bossFight || controlType == ControlTypes.RunJump ||
           controlType == ControlTypes.RunStop || controlType == ControlTypes.RunClimb ||
           controlType == ControlTypes.TapToJump)
        {
            animator.SetTrigger("Run");
            animator.SetFloat("xVelocity", runSpeed);
        }
    }


    /// <summary>
    /// Each branch checks controlType on its own, so only the branch for the current scheme acts on
    /// this frame's input.
    /// </summary>
    void UpdateInput()
    {
        if (isJumping)
            return;
        // A tap that lands on the on-screen controls is consumed for the whole frame.
        if (GeekyInput.TapOnce())
        {
            if (GameManager.Instance.IsHittingControls())
                return;
        }

        if (controlType == ControlTypes.bossFight)
        {
            // In bossFight the weapon is thrown automatically whenever it is in hand, and taps
            // only reverse the running direction.
            if (hasBoomerang && transform.root.gameObject.activeInHierarchy)
            {
                // The weapon spawns half a sprite width ahead at the character's height. The body
                // part showing the held weapon is hidden until DelayedBoomerangReturn shows it
                // again.
                boomerang = weaponPrefab.Spawn(new Vector3(transform.position.x + GetComponentInChildren<SpriteRenderer>().sprite.bounds.size.x / 2, transform.position.y, transform.position.z), Quaternion.identity);
                hasBoomerang = false;                
                boomerangBodyPart.GetComponent<SpriteRenderer>().enabled = false;
            }

            if (GeekyInput.TapOnce())
            {
                // Negating runSpeed reverses the velocity UpdatePhysics applies, for example 3
                // becomes -3 and back to 3 on the next tap.
                runSpeed = -runSpeed;
                runBack = !runBack;
                animator.SetBool("runBack", runBack);
            }
        }

        if (controlType == ControlTypes.RunAttack && GeekyInput.TapOnce() && hasBoomerang && transform.root.gameObject.activeInHierarchy)
        {
            boomerang = weaponPrefab.Spawn(new Vector3(transform.position.x + GetComponentInChildren<SpriteRenderer>().sprite.bounds.size.x / 2, transform.position.y, transform.position.z), Quaternion.identity);
            hasBoomerang = false;
            boomerangBodyPart.GetComponent<SpriteRenderer>().enabled = false;
        }

        // A tap sets the velocity once and nothing reapplies it, so the character coasts under
        // physics until the next tap.
        if (controlType == ControlTypes.TapToRun && GeekyInput.TapOnce())
            rb2d.velocity = new Vector2(tapForceSpeed, 0);

        if (controlType == ControlTypes.TapToAngle)
        {
            if (!isAudioSteps)
            {
                sourceSteps.Play();
                isAudioSteps = true;
            }

            if (GeekyInput.TapOnce())
                isoRunDirection.y = -isoRunDirection.y;
        }

        if (controlType == ControlTypes.TapToJump && GeekyInput.TapOnce())
        {
            // Jumps only from the ground with an impulse of (2, 5) times tapJumpForce. xVelocity
            // is zeroed for the jump animation and restored by SetRunningVelocity half a second
            // later. Invoke finds that method by name, so the name must not change.
            if (IsGrounded)
            {
                Sound.Play("jump" + Random.Range(2, 4));
                animator.SetTrigger("Jump");
                animator.SetFloat("xVelocity", 0);
                Invoke("SetRunningVelocity", 0.5f);
                Vector2 jumpDirection = new Vector2(2 * tapJumpForce, 5 * tapJumpForce);
                rb2d.AddForce(jumpDirection, ForceMode2D.Impulse);
            }
        }

        if (controlType == ControlTypes.RunStop)
        {
            // Holding sets runSpeed to 0, which the shared forward update then applies as a stop.
            // Release restores the base speed.
            if (GeekyInput.TapHold())
            {
                runSpeed = 0;
                animator.SetFloat("xVelocity", runSpeed);
            }
            else if (GeekyInput.TapReleased())
            {
                runSpeed = runSpeedBase;
                animator.SetFloat("xVelocity", runSpeed);
            }
        }

        if (controlType == ControlTypes.RunClimb && GeekyInput.TapOnce())
        {
            // A cast with zero direction works as an overlap test the size of the box collider at
            // the character's position. Each Ladder it touches is asked to climb from here.
            RaycastHit2D[] hits = Physics2D.BoxCastAll(transform.position, boxCollider.size, 0, Vector2.zero, 1f);
            foreach (RaycastHit2D hit in hits)
                if (hit.transform.GetComponent<Ladder>())
                    hit.transform.GetComponent<Ladder>().Climb(transform.position);
        }

        if (controlType == ControlTypes.FlyPlatform)
        {
            // Holding gives negative gravity so the character rises, and release restores downward
            // gravity of the same size.
            if (GeekyInput.TapHold())
                rb2d.gravityScale = -flyPlatformForce;
            if (GeekyInput.TapReleased())
                rb2d.gravityScale = flyPlatformForce;
        }

        if (controlType == ControlTypes.Jump || controlType == ControlTypes.RunJump)
        {
            // While grounded, holding fills JumpBar at 4 per second, so a full bar takes 0.25 s
            // since Scrollbar size stays within 0 to 1. Release jumps with force scaled by the
            // fill.
            if (IsGrounded)
            {
                if (GeekyInput.TapHold())
                    JumpBar.size += Time.deltaTime * 4;

                if (GeekyInput.TapReleased())
                {
                    if (IsGrounded)
                    {
                        // A fill of 0.7 or more picks the high jump animation and jump sound 1. A
                        // fill of 0.8 with runSpeed 3 gives an impulse of (2.4, 4.0).
                        animator.SetTrigger(JumpBar.size >= 0.7f ? "Jump" : "JumpLow");
                        Sound.Play("jump" + (JumpBar.size >= 0.7f ? 1 : Random.Range(2, 4)));
                        Vector2 jumpForce = new Vector2(runSpeed * JumpBar.size, 5 * JumpBar.size);
                        rb2d.AddForce(jumpForce, ForceMode2D.Impulse);
                        if (controlType == ControlTypes.RunJump)
                            animator.SetTriggerWithDelay("Run", jumpAnimation.length * 0.7f);
                    }
                    // The bar empties after each jump, so the next charge starts from zero.
                    JumpBar.size = 0;
                }
            }
        }
    }

    public void SetRunningVelocity()
    {
        animator.SetFloat("xVelocity", runSpeed);
    }
    /// <summary>
    /// Runs in the fixed step. Schemes that set velocity directly keep its vertical part, so
    /// gravity and jump impulses still act on them.
    /// </summary>
    void UpdatePhysics()
    {
        if (isJumping)
            return;
        if (controlType == ControlTypes.Idle)
        {
            rb2d.velocity = Vector2.zero;
            animator.SetFloat("xVelocity", 0);
        }

        if (controlType == ControlTypes.bossFight)
            rb2d.velocity = new Vector2(runSpeed, rb2d.velocity.y);

        if (controlType == ControlTypes.RunClimb)
            rb2d.velocity = new Vector2(runSpeed, rb2d.velocity.y);

        if (controlType == ControlTypes.RunAttack)
            rb2d.velocity = new Vector2(runSpeed, rb2d.velocity.y);

        // Holding pushes right with force runSpeed only while x speed is below 2, which caps the
        // speed. Releasing, or touching the controls, stops the animation and steps and lets
        // physics slow the body.
        if (controlType == ControlTypes.HoldToRun)
        {
            if (GeekyInput.TapHold() && !GameManager.Instance.IsHittingControls())
            {
                if (rb2d.velocity.x < 2)
                    rb2d.AddForce(new Vector2(runSpeed, 0));

                if (!isAudioSteps)
                {
                    isAudioSteps = true;
                    sourceSteps.Play();
                }

                animator.SetFloat("xVelocity", rb2d.velocity.x);
            }
            else
            {
                animator.SetFloat("xVelocity", 0);
                isAudioSteps = false;
                sourceSteps.Stop();
            }
        }

        if (controlType == ControlTypes.TapToAngle)
        {
            if (!isAudioSteps)
            {
                isAudioSteps = true;
                sourceSteps.Play();
            }
            // Velocity is overwritten every step, so the character moves at exactly
            // isoRunDirection whatever other forces act.
            rb2d.velocity = isoRunDirection;
        }

        // The step loop follows horizontal motion: it plays while there is any x speed and stops
        // otherwise.
        if (controlType == ControlTypes.TapToRun)
        {
            animator.SetFloat("xVelocity", rb2d.velocity.x);
            bool isRunning = Mathf.Abs(rb2d.velocity.x) > 0;
            isAudioSteps = isRunning;

            if (isRunning && isAudioSteps && !sourceSteps.isPlaying)
                sourceSteps.Play();
            else if (!isAudioSteps && sourceSteps.isPlaying)
                sourceSteps.Stop();

            if (isRunning && !sourceSteps.isPlaying)
                sourceSteps.Play();
            else if (!isRunning && sourceSteps.isPlaying)
                sourceSteps.Stop();
        }

        if (controlType == ControlTypes.RunStop && runSpeed > 0 && !isAudioSteps)
        {
            isAudioSteps = true;
            sourceSteps.Play();
        }
        if (controlType == ControlTypes.TapToJump || controlType == ControlTypes.RunClimb)
        {
            if (IsGrounded)
            {
                if (!isAudioSteps)
                {
                    isAudioSteps = true;
                    sourceSteps.Play();
                }
            }
            else if (!IsGrounded && isAudioSteps)
            {
                isAudioSteps = false;
                sourceSteps.Stop();
            }
        }
        // common  forward move update
        switch (controlType)
        {
            case ControlTypes.TapToJump:
            case ControlTypes.RunJump:
            case ControlTypes.RunStop:
            case ControlTypes.FlyPlatform:
                rb2d.velocity = new Vector2(runSpeed, rb2d.velocity.y);
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Scripted jump: after the delay it sets isJumping to lock out input and physics updates, then
	/// applies a single-step force of (50, 90).
	/// </summary>
	IEnumerator CR_Jump(float delay)
	{
		yield return new WaitForSeconds(delay);
		isJumping = true;
		animator.SetTrigger("Jump");
		Sound.Play("jump2");
		rb2d.AddForce(new Vector2 (50, 90), ForceMode2D.Force);
	}

    protected override void OnTriggerEnter2D(Collider2D coll)
    {
        // Switching to Idle first zeroes the velocity until the delayed jump begins.
        if (coll.name == "JumpTrigger" && !isJumping)
        {
            controlType = ControlTypes.Idle;
            InitializeControlType();
            StartCoroutine(CR_Jump(0.5f));
        }

        // isDying stops several enemy colliders from calling Die repeatedly before respawn.
        if (coll.tag == "Enemy" && !isDying)
        {
			isDying = true;
			if (coll.GetComponentInParent<Snake>() != null || coll.GetComponentInChildren<Snake>() != null)
				Sound.Play("snake-attack");
			Die();

        }
        // Entering FallShout turns off the base class attack flag and plays the trigger's own
        // audio.
        if (coll.name == "FallShout")
        {
            canAttack = false;
            coll.GetComponent<AudioSource>().Play();
        }

        // Any weapon collider entering counts as a catch. The body part shows at once, and the
        // weapon can be thrown again after the delay.
        if (coll.GetComponent<WeaponBoomerang>())
            delayedBoomerandReturn = StartCoroutine(DelayedBoomerangReturn(delayedBoomerang ? 0.25f : 0));
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        string tag = collision.gameObject.tag;

        // Solid contact with a damage surface kills directly, without the isDying guard.
        if (tag == "DamageSurface")
        {
            Die();
        }
    }
    IEnumerator DelayedBoomerangReturn(float delay)
    {
        boomerangBodyPart.GetComponent<SpriteRenderer>().enabled = true;
        yield return new WaitForSeconds(delay);
        hasBoomerang = true;
        delayedBoomerandReturn = null;
    }

    /// <summary>
    /// Does nothing unless the character is killable. It plays the death sounds, leaves a
    /// one-second effect at the feet and deactivates the object. It then resets weapon and flight
    /// state and passes respawnDelay + 0.5 to the base class, so a respawnDelay of 1 gives 1.5.
    /// </summary>
    public override void Die(float delay = 0)
    {
        if (!IsKillable)
            return;

        IsDead = true;
        Sound.Play("mika-death-drums");
        Sound.Play("mika-death-voice" + Random.Range(1, 4));
        GameObject effect = Instantiate(rebornEffect, new Vector3(transform.position.x, legsColliders[0].transform.position.y - legsColliders[0].radius, transform.position.z), Quaternion.identity);
        Destroy(effect, 1f);

        gameObject.SetActive(false);
        runBack = false;
        if (controlType == ControlTypes.FlyPlatform)
            rb2d.gravityScale = flyPlatformForce;
        // The character counts as holding the weapon again. A thrown weapon is destroyed, and its
        // pending return coroutine is stopped so it cannot run later.
        hasBoomerang = true;
        if (boomerang != null)
        {
            Destroy(boomerang);
            if (delayedBoomerandReturn != null)
            {
                StopCoroutine(delayedBoomerandReturn);
                delayedBoomerandReturn = null;
            }
        }

        base.Die(respawnDelay + 0.5f);
    }

    /// <summary>
    /// Undoes what death and play changed: the flags, runSpeed, the iso direction and the jump bar.
    /// It also detaches any parent a moving platform set, then restarts the run animation.
    /// </summary>
    public override void RestartToBasePos()
    {
        base.RestartToBasePos();
        isDying = false;
        isAudioSteps = false;
        IsKillable = true;
        IsDead = false;
        runSpeed = runSpeedBase;
        isoRunDirection = baseIsoRunDirection;
        InitializeControlType();
        if (JumpBar)
            JumpBar.size = 0;
        if (transform.parent != null)
            transform.parent = null;

    }
}
