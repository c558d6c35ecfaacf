/*
 * Keeps a top-down camera at a fixed angle, placed along its own backward direction from the point
 * where its view ray meets the ground plane. The scroll wheel and a two-finger pinch change a zoom
 * value in [0, 1], which picks the distance between minY and maxY. Each Update rebuilds the
 * position from the current look-at point, so zooming only changes that distance. Reposition
 * centres the view on the train within the FirstVars bounds, and MoveTo jumps to any look-at
 * point.
 */
using UnityEngine;

public class TopCameraController : MonoBehaviour
{
    public Transform train;

    public float minY = 14;
    public float maxY = 44;
    public float scrollSpeed;
    private float pinchSpeed = 2;
    private bool active = true;

    private float currentZoom = 0;
    private Vector3 originalScale;

    private float currentTouchDistance = 0;

    /// <summary>
    /// The plane through (0, 0, 1) with an upward normal is the horizontal plane at y = 0.
    /// </summary>
    private Plane groundPlane = new Plane(Vector3.up, Vector3.forward);

    private Vector3 back;
    private Vector3 forward;

    void Start()
    {
        // The directions are cached once here, so a rotation of the camera after Start is not
        // picked up.
        back = transform.rotation * Vector3.back;
        forward = transform.rotation * Vector3.forward;
        Reposition();
    }

    void OnEnable()
    {
        // On the first enable this runs before Start, while back is still zero; Start calls
        // Reposition again after caching the directions.
        Reposition();
    }

    void Deactivate()
    {
        this.active = false;
    }

    void Activate()
    {
        this.active = true;
    }

    void Update()
    {
        if (!active)
            return;

        float zoomneed = Input.GetAxis("Mouse ScrollWheel");
        if (zoomneed != 0)
        {
            ZoomBy(-zoomneed * scrollSpeed);
        }

        // zoom on multi-touch
        if (Input.touchCount == 2)
        {
            Vector2 p1 = Input.GetTouch(0).position;
            Vector2 p2 = Input.GetTouch(1).position;
            float distance = Vector2.Distance(p1, p2);
            // A zero distance means there is no sample from the previous frame, so the first frame
            // of a pinch only records it.
            if (currentTouchDistance != 0)
            {
                // Dividing by screen width makes the gesture independent of resolution: spreading
                // the fingers 200 pixels on a 1000-pixel-wide screen gives 0.2, and with
                // pinchSpeed 2 the zoom drops by 0.4, moving the camera closer.
                float change = (distance - currentTouchDistance) / Screen.width;
                ZoomBy(-change * pinchSpeed);
            }
            currentTouchDistance = distance;
        }
        else
        {
            currentTouchDistance = 0;
        }

        // At zoom 0.5 with the default limits, the camera sits 29 units back from the look-at
        // point.
        Vector3 destination = GetLookAt() + back * Mathf.Lerp(minY, maxY, currentZoom);

        transform.position = destination;
    }

    public Vector3 GetLookAt()
    {
        float intersection;
        Ray ray = new Ray(transform.position, forward);
        groundPlane.Raycast(ray, out intersection);
        return transform.position + forward * intersection;
    }

    private Vector3 GetPositionByLookAt(Vector3 lookAt)
    {
        return lookAt + back * Mathf.Lerp(minY, maxY, currentZoom);
    }

    private void ZoomBy(float segment)
    {
        currentZoom = Mathf.Clamp(currentZoom + segment, 0, 1);
    }

    public void SetZoom(float value)
    {
        currentZoom = Mathf.Clamp(value, 0f, 1f);
    }

    public void MoveTo(Vector3 lookAt)
    {
        transform.position = GetPositionByLookAt(lookAt);
    }

    public void Reposition()
    {
        if (train == null)
            return;

        // The collider is used only as a presence check before the camera moves.
        Collider train_collider = train.transform.Find("Sprinter_addons").gameObject.GetComponent<Collider>();

        if (train_collider == null)
            return;

        Vector3 position;
        position = GetPositionByLookAt(train.position);

        // Only this path clamps x and z; MoveTo places the camera without limits.
        if (position.x > FirstVars.cameraMaxPosX)
            position.x = FirstVars.cameraMaxPosX;
        else if (position.x < FirstVars.cameraMinPosX)
            position.x = FirstVars.cameraMinPosX;

        if (position.z > FirstVars.cameraMaxPosZ)
            position.z = FirstVars.cameraMaxPosZ;
        else if (position.z < FirstVars.cameraMinPosZ)
            position.z = FirstVars.cameraMinPosZ;

        this.transform.position = position;
    }
}
