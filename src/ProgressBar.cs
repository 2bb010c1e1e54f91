/*
 * Shows a percentage by pulling the fill's right edge inward. With a fill 200 wide, 30 percent
 * sets offsetMax.x to -140.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ProgressBar : MonoBehaviour
{
    public RectTransform fill;

    private float fillSize;

    void Start()
    {
        fillSize = fill.rect.size.x;
    }

    float GetValueFromPercent(int percent)
    {
        return (fillSize / 100) * percent;
    }

    public void SetPercent(int percent)
    {
        fill.offsetMax = new Vector2(-GetValueFromPercent(100 - percent), fill.offsetMax.y);
    }
}
