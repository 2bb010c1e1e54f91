/*
 * On non-desktop devices, letterboxes or pillarboxes the camera viewport to the ratio from
 * AspectRatioGenerator. That ratio comes from the same screen size, so scaleHeight differs from 1
 * only by its rounding. For example, 1920x1080 gives 16/9, a scaleHeight of 1 and a full-screen
 * rect.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour
{
	void Start ()
    {
        if (SystemInfo.deviceType != DeviceType.Desktop)
        {
            Vector2 aspect = AspectRatioGenerator.GetAspectRatio(Screen.width, Screen.height);

            float targetAspect = aspect.x / aspect.y;

            float windowAspect = (float)Screen.width / Screen.height;

            float scaleHeight = windowAspect / targetAspect;

            Camera camera = GetComponent<Camera>();

            if (scaleHeight < 1.0f)
            {
                Rect rect = camera.rect;

                rect.width = 1.0f;
                rect.height = scaleHeight;
                rect.x = 0;
                // This centers the viewport: a scaleHeight of 0.9 leaves a bar of 0.05 above and
                // below.
                rect.y = (1.0f - scaleHeight) / 2.0f;

                camera.rect = rect;
            }
            else // add pillarbox
            {
                float scalewidth = 1.0f / scaleHeight;

                Rect rect = camera.rect;

                rect.width = scalewidth;
                rect.height = 1.0f;
                rect.x = (1.0f - scalewidth) / 2.0f;
                rect.y = 0;

                camera.rect = rect;
            }
        }
    }
}
