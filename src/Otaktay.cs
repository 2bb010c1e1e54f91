/*
 * Runs a boss fight in repeating cycles: three lava pieces rise under Mika, then the boss casts a
 * shield that blocks damage, inverts its colours through a shader threshold and widens its
 * collider halfway through the cast. Boomerang hits lower HP while the shield is down, and
 * reaching 0 calls Die, which moves the camera, dissolves the body and raises OnDie. IsKillable,
 * invertColors and the two coroutine handles are shared between the cycle, the shield, restart and
 * death, so each path stops the running coroutines before starting new ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using FentaTia;

public class Otaktay : MonoBehaviour
{
    public static event Action OnDie;
    public GameObject body;
    public GameObject disappearSmoke;
    public Animator animator;
    public Animator animMongwau;
    public ProgressBar hpBar;
    public BoxCollider2D collider;
    public GameObject lavaPiecePrefab;

    public SpriteRenderer sr, srCage;
    public Material dissolveMat;
    public ParticleSystem batShield;
    public GameObject deathBats;

    public AnimationCurve curveShieldOn, curveShieldOff;
    /// <summary>
    /// yStart is the world height where lava pieces spawn and yEnd the height they travel to.
    /// </summary>
    public float timeIdle = 3, timeSpawn = 1, yStart = -1.15f, yEnd = 4;
    public int HP = 100;
    public int damage = 10;
    public bool IsKillable { get; private set; }

    [Range(0, 1)]
    public float invertColors;

    public SpriteRenderer[] bodyParts;
    public SpriteRenderer[] srBodyParts;

    /// <summary>
    /// When true no cycle starts, and a level restart only replays the cast animation.
    /// </summary>
    public bool isIdle;
    bool isAlive = true;
    MikaController mika;
    Coroutine coCycle;
    Coroutine coShield;
    /// <summary>
    /// Hash of the last boomerang collider that dealt damage, so the same collider cannot hit twice
    /// in a row.
    /// </summary>
    int lastHitHash;

    void Awake()
    {
        // Unsubscribed in OnDestroy so a destroyed boss is no longer called on restart.
        GameManager.OnLevelRestart += OnLevelRestart;
        IsKillable = true;
        invertColors = 0;
        srCage.sharedMaterial.SetFloat("_Threshold", 0); SetThreshold(0);
    }

    void Start()
    {
        if (GameManager.Instance != null) mika = GameManager.Instance.mika;
        // Outside scenes whose name contains "W1", the HP bar is replaced by the canvas's bossHP
        // bar.
        if (!SceneManager.GetActiveScene().name.Contains("W1"))
        {
            hpBar = GameManager.Instance.gameCanv.bossHP; hpBar.gameObject.SetActive(true);
        }
        if (!isIdle) { hpBar.gameObject.SetActive(true); coCycle = StartCoroutine(CR_Cycle()); }
    }

    void OnDestroy()
    {
        GameManager.OnLevelRestart -= OnLevelRestart;
    }

    void SetThreshold(float value)
    {
        foreach (var spriteRenderer in srBodyParts) spriteRenderer.sharedMaterial.SetFloat("_Threshold", value);
    }

    IEnumerator CR_Cycle()
    {
        if (GameManager.Instance != null) mika = GameManager.Instance.mika;
        SetThreshold(0);
        while (isAlive)
        {
            // Three spawns per cycle, timeSpawn apart; while Mika is dead the spawn is skipped but
            // the wait still runs, so with timeSpawn 1 this phase always lasts about 3 seconds.
            for (int i = 0; i < 3; i++)
            {
                if (!mika.IsDead)
                {
                    var go = lavaPiecePrefab.Spawn();
                    var lp = go.GetComponent<LavaPiece>();
                    lp.autoDestroy = true;
                    lp.travelHeight = yEnd;
                    lp.destroyOnRestart = true;
                    lp.preDelay = 0.8f;
                    lp.travelTimeUp = 2;
                    lp.travelTimeDown = 1;
                    lp.floatingTime = 0.1f;
                    lp.postDelay = 1;
                    var parent = lp.transform.parent;
                    // The spawned piece is placed by moving its parent to Mika's x at yStart.
                    parent.position = new Vector3(mika.transform.position.x, yStart);
                }
                yield return new WaitForSeconds(timeSpawn);
            }

            animator.SetTrigger("cast");
            Shield(true, 1.5f);
            // Waits one frame so the animator has switched to the cast clip before its length is
            // read.
            yield return null;
            float animLen = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
            // With a 2 s clip and timeIdle 3, the collider widens 1 s in and the shield drops 4 s
            // after that.
            yield return new WaitForSeconds(animLen / 2);
            ExtendCollider(true);
            yield return new WaitForSeconds((animLen / 2) + timeIdle);
            Shield(false, 1.5f);
            ExtendCollider(false);
        }
    }

    void Shield(bool activate, float time)
    {
        IsKillable = !activate;

        ShowBatShield(activate);
        // Stops any running colour transition so two coroutines never write invertColors at once.
        if (coShield != null) { StopCoroutine(coShield); coShield = null; }
        // Random.Range with integers excludes the upper bound, so each sound is one of bats-1 to
        // bats-3.
        Sound.Play("bats-" + UnityEngine.Random.Range(1, 4)); Sound.Play("bats-" + UnityEngine.Random.Range(1, 4));
        if (activate) Sound.Play("otaktay-spell-cast");
        coShield = StartCoroutine(CR_InvertColors(activate ? 1 : 0, time));
    }

    void ExtendCollider(bool extend)
    {
        if (extend)
        {
            collider.offset = new Vector2(-1.15f, -0.63f);
            collider.size = new Vector2(4.05f, 3.29f);
        }
        else
        {
            collider.offset = new Vector2(1.16f, -0.63f);
            collider.size = new Vector2(4.58f, 3.29f);
        }
    }

    public IEnumerator CR_InvertColors(float endValue, float duration)
    {
        float t = 0;
        float startValue = invertColors;
        while (t < duration)
        {
            // Starts from the current invertColors, so an interrupted transition continues from
            // where it stopped; with a duration of 0 the loop never runs and the value stays
            // unchanged.
            var curve = endValue > 0 ? curveShieldOn : curveShieldOff;
            invertColors = Mathf.Lerp(startValue, endValue, curve.Evaluate(t / duration));
            if (sr != null)
            {
                SetThreshold(invertColors);
                srCage.sharedMaterial.SetFloat("_Threshold", invertColors);
            }
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    void ShowBatShield(bool active)
    {
        if (active) batShield.Play(); else batShield.Stop();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Damage needs a living, unshielded boss, a WeaponBoomerang on the collider and a
        // different collider from the last hit; at 100 HP and damage 10 that takes ten hits. HP is
        // passed straight to SetPercent as the percentage.
        if (isAlive && IsKillable && collider.GetComponent<WeaponBoomerang>() && lastHitHash != collider.GetHashCode())
        {
            HP -= damage; hpBar.SetPercent(HP);
            lastHitHash = collider.GetHashCode();
            if (HP <= 0) Die();
        }
        // Touching the boss kills the player even while the shield is up.
        if (collider.tag == "Player") mika.Die(0);
    }

    void OnLevelRestart()
    {
        if (gameObject == null) return;
        if (isIdle) { animator.SetTrigger("cast"); return; }
        IsKillable = true;
        animator.SetTrigger("idle");
        HP = 100; hpBar.SetPercent(HP);
        // Zeroed by hand because Shield(false, 0) below runs its colour transition with zero
        // duration, which leaves the value untouched.
        invertColors = 0; SetThreshold(invertColors);
        srCage.material.SetFloat("_Threshold", invertColors);
        // Also restores IsKillable and stops the bat particles.
        Shield(false, 0);
        ExtendCollider(false);
        if (coShield != null) { StopCoroutine(coShield); coShield = null; }
        if (coCycle != null) { StopCoroutine(coCycle); coCycle = null; }
        coCycle = StartCoroutine(CR_Cycle());
    }

    void Die()
    {
        // Ends the cycle loop, blocks further damage and lets CR_Dissolve proceed.
        isAlive = false;
        var mc = FindObjectOfType<CameraFollow>();
        var t = 2f;
        // Over 2 seconds the camera moves to y 1.86, follows animMongwau and zooms to 1.7.
        mc.LerpY(1.86f, t);
        mc.target = animMongwau.transform;
        var cz = FindObjectOfType<CameraZoom>();
        cz.ZoomIn(1.7f, t);
        collider.enabled = false;
        // All coroutines stop before Shield starts its 0.1 s fade-out, so that fade-out is the one
        // that survives.
        StopAllCoroutines();
        coCycle = coShield = null;
        Shield(false, 0.1f);
        deathBats.SetActive(true);
        invertColors = 0; SetThreshold(invertColors);
        srCage.material.SetFloat("_Threshold", invertColors);
        animator.SetTrigger("die");
        StartCoroutine(CR_Dissolve());
        Sound.Play("otaktay-death");
        Sound.StopMusic(true, 1);
        hpBar.gameObject.SetActive(false);
        animMongwau.SetTrigger("flight");
        if (OnDie != null) OnDie();
    }

    IEnumerator CR_Dissolve()
    {
        // Waits a frame so the die clip is current; its length becomes the dissolve duration.
        yield return null;
        float duration = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        if (isAlive) { Debug.Log("Can't dissolve being alive."); yield break; }
        // The bodyParts renderers get the dissolve material, while the 0-to-1 threshold ramp is
        // written to the srBodyParts shared materials.
        foreach (var sr in bodyParts) sr.material = dissolveMat;
        float t = 0;
        while (t < duration)
        {
            SetThreshold(Mathf.Lerp(0, 1, t / duration));
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
