/*
 * Animates an orthographic camera's size toward a target. Each zoom call first stops the running
 * zoom, so only one zoom runs at a time.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraZoom : MonoBehaviour
{
    public Camera camera { get; private set; }
    private Coroutine coZoom;
    public float baseSize = 2.663422f;

    private void Awake()
    {
        camera = GetComponent<Camera>();
    }

    public void ZoomIn(float size, float duration)
	{
        TryStopCoroutine();
        coZoom = StartCoroutine(CR_Zoom(size, duration));
    }

    public void ZoomOut(float duration)
	{
        TryStopCoroutine();
        coZoom = StartCoroutine(CR_Zoom(baseSize, duration));
    }

    private void TryStopCoroutine()
	{
        if (coZoom != null)
		{
            StopCoroutine(coZoom);
            coZoom = null;
		}
	}

    System.Collections.IEnumerator CR_Zoom(float size, float duration)
    {
        float t = 0;

        // Each frame moves the current size toward the target by the fraction t/duration. t rises
        // by only 0.02 × deltaTime, so the loop lasts about 50 × duration seconds.
        while (t < duration)
        {
            float time = t / duration;
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, size, time);

            t += Time.deltaTime * 0.02f;
            yield return new WaitForEndOfFrame();
        }
    }
}
