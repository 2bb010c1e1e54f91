/*
 * Shakes the camera by offsetting its local position randomly each frame, then restores it. Every
 * instance shares one static coroutine handle, so a new shake cancels the running one first.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	public bool enabled;
	public float decreaseFactor;

	static Coroutine coShake;
	Camera cam;
	Vector3 origPos;

	void Start ()
    {
        if (cam == null)
        {
            cam = GetComponent<Camera>();
        }

        if (enabled)
        {
            Shake(1, .08f, decreaseFactor);
        }
	}

    void OnDestroy()
    {
        // A shake stopped with this camera leaves no handle for the next camera to restore.
        coShake = null;
    }

    public void Shake(float duration, float amplitude, float decreaseFactor)
    {
        if (coShake != null)
        {
            StopCoroutine(coShake);
            // Restoring origPos before the new shake starts lets the next coroutine record the
            // rest position, not a shaken one, as its origin.
            cam.transform.localPosition = origPos;
        }

        coShake = StartCoroutine(CR_Shake(duration, amplitude, decreaseFactor));
    }

    public IEnumerator CR_Shake(float duration, float amplitude, float decreaseFactor)
    {
        float t = 0;

        Transform cTrans = cam.transform;

        origPos = cTrans.localPosition;

        while (cTrans && t < duration)
        {
            cTrans.localPosition = origPos + (Random.insideUnitSphere * amplitude);

            // Time is unscaled and multiplied by decreaseFactor, so a duration of 1 with a factor
            // of 2 lasts half a second, even with Time.timeScale at 0.
            t += Time.unscaledDeltaTime * decreaseFactor;

            yield return null;
        }

        cTrans.localPosition = origPos;
        coShake = null;

        yield return null;
    }
}
