/*
 * Makes the camera follow a target horizontally while keeping its own height and depth, easing
 * with SmoothDamp and clamping x so the view stays between two world-space limits. Awake picks the
 * target, snaps to it and subscribes to GameManager.Instance.mika.OnDie and to level restarts. A
 * MikaController death zeroes damping, and a restart restores the saved damping a tenth of a
 * second later. LerpY separately eases the camera's height over a given time.
 */
using System;
using System.Collections;
using FentaTia;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollow : MonoBehaviour
{
    [Serializable]
    public struct CamBounds
    {
        public float min;
        public float max;
        public bool considerCameraSize;

        public CamBounds(float min, float max, bool considerCameraSize = true)
        {
            this.min = min;
            this.max = max;
            this.considerCameraSize = considerCameraSize;
        }
    }

    public Camera camera { get; private set; }

    /// <summary>
    /// This field hides Behaviour.enabled, and Update checks this field, so clearing it stops the
    /// following while Update keeps being called.
    /// </summary>
    public bool enabled = true;
    public bool forceUpdate;
    public bool noSmooth;

    public Transform target;
    public Vector3 offset;
    public float damping = 20f;

    private Vector3 dampVelocity;
    private float baseDamping;

    public Color boundsColor = Color.red;
    /// <summary>
    /// The parameterless struct constructor leaves min and max at 0 and considerCameraSize false;
    /// the default argument of the other constructor does not apply here.
    /// </summary>
    public CamBounds bounds = new CamBounds();

    void Awake()
    {
        if (!target)
        {
            target = GameObject.FindWithTag("Player").transform;
        }            

        camera = GetComponent<Camera>();

        transform.position = new Vector3(target.position.x, transform.position.y, transform.position.z);

        GameManager.Instance.mika.OnDie += OnMikaDie;

        GameManager.OnLevelRestart += OnRestart;

        baseDamping = damping;

        Update();
    }

    void OnDestroy()
    {
        GameManager.OnLevelRestart -= OnRestart;
    }

    private void OnRestart()
    {
        enabled = true;

        // Unity's overloaded comparison is false once this component is destroyed.
        if (this != null)
        {
            // Damping stays at zero for 0.1 s after a restart, so the camera reaches the target's
            // new position at once before smoothing returns.
            Invoke("SetNormalDamping", .1f);
        }
    }

    void SetNormalDamping()
    {
        damping = baseDamping;
    }

    void OnMikaDie(BaseCharacter c)
    {
        if (c is MikaController)
        {
            // Zero damping gives SmoothDamp a zero smooth time, so the camera catches up to the
            // target nearly at once instead of trailing it.
            damping = 0;
        }
    }

    private IEnumerator CR_FastMove(float posX, float duration = .5f)
    {
        float t = 0;

        while (t < duration)
        {
            transform.position = new Vector3(Mathf.Lerp(transform.position.x, posX, t / duration), transform.position.y, transform.position.z);

            t += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
    }

    void Update()
    {
        if (!enabled)
            return;

        if (!target)
        {
            target = FindObjectOfType<MikaController>().transform;
        }

        Vector3 pos = target.position + offset;
        Vector3 vec = new Vector3(pos.x, transform.position.y, transform.position.z);

        if (noSmooth)
        {
            vec = ClampPos(vec);

            transform.position = vec;
        }
        else
        {
            // The smooth time scales with frame time: with damping 20 at 60 fps it is about 0.33
            // s.
            Vector3 v = Vector3.SmoothDamp(transform.position, vec, ref dampVelocity, (Time.deltaTime * damping));

            v = ClampPos(v);

            if (transform.position != v || forceUpdate)
            {
                transform.position = v;
            }
        }
    }

    Vector3 ClampPos(Vector3 pos)
    {
        // Both limits are inset by half of camera.GetWidth(), so the view's edges, not its center,
        // stop at the bounds. With min 0, max 40 and a width of 10, the center x stays between 5
        // and 35.
        return new Vector3(
            Mathf.Clamp(
                pos.x,
                bounds.min + camera.GetWidth() / 2,
                bounds.max - camera.GetWidth() / 2),
            pos.y,
            pos.z);
    }

    void OnDrawGizmos()
    {
        // Gizmos can draw in the editor before Awake has set camera, so it is looked up here,
        // falling back to Camera.main.
        if (camera == null)
            camera = GetComponent<Camera>();

        if (camera == null)
            camera = Camera.main;

        Gizmos.color = boundsColor;
        Gizmos.DrawLine(
            new Vector3(bounds.min, -camera.GetHeight() + transform.position.y),
            new Vector3(bounds.min, camera.GetHeight() + transform.position.y));

        Gizmos.DrawLine(
            new Vector3(bounds.max, -camera.GetHeight() + transform.position.y), 
            new Vector3(bounds.max, camera.GetHeight() + transform.position.y));
    }

    public void LerpY(float position, float duration)
    {
        StartCoroutine(CR_LerpY(position, duration));
    }

    IEnumerator CR_LerpY(float position, float duration)
    {
        float t = 0;

        Vector3 startPos = transform.position;

        while (t < duration)
        {
            float time = t / duration;

            transform.position = Vector3.Lerp(startPos, new Vector3(transform.position.x, position, transform.position.z), time);

            t += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
    }
}
