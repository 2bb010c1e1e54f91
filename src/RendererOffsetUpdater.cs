/*
 * Scrolls the renderer's main texture on each physics step by offsetValue times -0.001, so (1, 0)
 * at 50 steps a second moves it by -0.05 per second.
 */
using UnityEngine;

public class RendererOffsetUpdater : MonoBehaviour
{
    public Renderer renderer;
    public Vector2 offsetValue;

    void Awake()
    {
        if (renderer == null)
        {
            renderer = GetComponentInChildren<Renderer>();
        }
    }

    private void FixedUpdate()
    {
        renderer.material.mainTextureOffset += -offsetValue * 0.001f;
    }
}
