/*
 * Turns a width and height into a whole-number aspect ratio such as 16:9 by searching for the
 * smallest multiplier that makes width over height nearly whole. All four overloads run the same
 * loop, and the debug ones also log the unrounded result. The returned Vector2 holds the width
 * term in x and the multiplier, which is the height term, in y.
 */
using System;
using UnityEngine;

public static class AspectRatioGenerator
{
    public static Vector2 GetAspectRatio(int x, int y)
    {
        float xOverY = (float)x / y;
        int roundProtection = 0;

        // The loop tries n = 1, 2, 3 and so on, and stops at the first n where x/y times n,
        // rounded to two decimals, equals its nearest integer. For 1920x1080 the ratio is 1.7778:
        // n = 8 gives 14.22, and n = 9 gives 16.00, so the result is (16, 9). A portrait 1080x1920
        // gives 0.5625 and stops at n = 16 with (9, 16).
        while (true)
        {
            roundProtection++;
            if (Math.Round(xOverY * roundProtection, 2) == Mathf.RoundToInt(xOverY * roundProtection))
            {
                break;
            }
        }

        return new Vector2((float)Math.Round(xOverY * roundProtection, 2), roundProtection);
    }

    #region Overload
    public static Vector2 GetAspectRatio(Vector2 xy)
    {
        float xOverY = xy.x / xy.y;
        int roundProtection = 0;

        while (true)
        {
            roundProtection++;
            if (Math.Round(xOverY * roundProtection, 2) == Mathf.RoundToInt(xOverY * roundProtection))
            {
                break;
            }
        }

        return new Vector2((float)Math.Round(xOverY * roundProtection, 2), roundProtection);
    }

    public static Vector2 GetAspectRatio(int x, int y, bool debug)
    {
        float xOverY = (float)x / y;
        int roundProtection = 0;

        while (true)
        {
            roundProtection++;
            if (Math.Round(xOverY * roundProtection, 2) == Mathf.RoundToInt(xOverY * roundProtection))
            {
                break;
            }
        }

        if (debug)
        {
            Debug.Log("Aspect ratio is " + xOverY * roundProtection + ":" + roundProtection + " (Resolution: " + x + "x" + y + ")");
        }

        return new Vector2((float)Math.Round(xOverY * roundProtection, 2), roundProtection);
    }

    public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
    {
        float xOverY = xy.x / xy.y;
        int roundProtection = 0;

        while (true)
        {
            roundProtection++;
            if (Math.Round(xOverY * roundProtection, 2) == Mathf.RoundToInt(xOverY * roundProtection))
            {
                break;
            }
        }

        if (debug)
        {
            Debug.Log("Aspect ratio is " + xOverY * roundProtection + ":" + roundProtection + " (Resolution: " + xy.x + "x" + xy.y + ")");
        }

        return new Vector2((float)Math.Round(xOverY * roundProtection, 2), roundProtection);
    }
    #endregion
}
