/*
 * A singleton that eases a color from one value to another over time, passing each frame's value
 * to a setter supplied by the caller.
 */
using UnityEngine;
using System;
using System.Collections;

public class ColorUtility : Singleton<ColorUtility>
{
    protected ColorUtility()
    { }

    public Coroutine LerpColors(Action<Color> colorSource, Color startColor, Color endColor, float duration)
    {
        return StartCoroutine(CR_LerpColors(colorSource, startColor, endColor, duration));
    }

    IEnumerator CR_LerpColors(Action<Color> colorSource, Color startColor, Color endColor, float duration)
    {
        float t = 0f;

        while (t < duration)
        {
            colorSource(Color.Lerp(startColor, endColor, t / duration));

            t += Time.deltaTime;

            yield return null;
        }

        // Sending endColor after the loop makes the last value exact; with a zero or negative
        // duration it is the only call.
        colorSource(endColor);
    }
}
