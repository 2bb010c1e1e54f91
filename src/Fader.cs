/*
 * Fades a full-screen image between clear and black through a static facade over one instance; any
 * later copy destroys its own GameObject. A new fade stops the running one, whose callback then
 * never runs, and IsFading stays true until the newest fade ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    private static Fader instance;

    public Image imgFade;
    public float timeFadeIn = 0.75f;

    private Coroutine coFade;

    public static bool IsFading { get; private set; }

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this.gameObject);
    }

    public static void Fade(bool off)
    {
        Fade(off, null);
    }

    /// <summary>
    /// Passing off = true fades from transparent to opaque, and off = false does the reverse. With
    /// no instance in the scene, the callback runs at once so callers still continue.
    /// </summary>
    public static void Fade(bool off, Action onComplete)
    {
        if (instance == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        IsFading = true;

        if (instance.coFade != null)
        {
            instance.StopCoroutine(instance.coFade);
            instance.coFade = null;
        }

        instance.coFade = instance.StartCoroutine(instance.CR_Fade(off ? 0 : 1, off ? 1 : 0, instance.timeFadeIn, onComplete));
    }

    IEnumerator CR_Fade(float valueA, float valueB, float time, Action onComplete)
    {
        if (imgFade == null)
            yield break;

        // Input is blocked from the start only when the fade starts opaque, and at the end unless
        // it ends transparent, so a fade to black lets clicks through until it finishes.
        imgFade.raycastTarget = valueA == 1f ? true : false;

        Color clr = imgFade.color;

        imgFade.color = new Color(clr.r, clr.g, clr.b, valueA);

        for (float t = 0; t < time; t += Time.deltaTime)
        {
            float tN = t / time;

            imgFade.color = new Color(0, 0, 0, Mathf.Lerp(valueA, valueB, tN));

            yield return new WaitForEndOfFrame();
        }

        imgFade.color = new Color(0, 0, 0, valueB);

        imgFade.raycastTarget = valueB == 0f ? false : true;

        if (onComplete != null)
        {
            onComplete();
        }

        coFade = null;

        IsFading = false;
    }
}
