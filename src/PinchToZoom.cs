/*
 * Zooms the camera with a two-finger pinch by comparing the fingers' distance this frame with
 * their distance one frame earlier. Orthographic cameras change size and perspective cameras
 * change field of view.
 */
using UnityEngine;

public class PinchToZoom : MonoBehaviour {
    
    public Camera camera;
    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 0.5f;

    void Update()
    {
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move closer, which enlarges size or field of view and
            // zooms out.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            if (camera.orthographic)
            {
                camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

                camera.orthographicSize = Mathf.Max(camera.orthographicSize, 0.1f);
            }
            else
            {
                camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

                // Field of view is held within 19 to 70 degrees; orthographic size only has the
                // 0.1 floor above.
                camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 19, 70);
            }
        }
    }
}
