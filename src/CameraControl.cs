using UnityEngine;

/// <summary>
/// Moves the main camera over the map: the player drags it, the game centres it on objects. The
/// view stays inside the map's borders: clampTopLeft holds the least x and the greatest y,
/// clampRightBottom the greatest x and the least y.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public Vector2 clampTopLeft = new Vector2(-20f, 20f);
    public Vector2 clampRightBottom = new Vector2(20f, -20f);
    public float centerTime = 0.5f;

    private Camera cam;
    // Half the view's width and height in world units.
    private Vector2 cameraSize;
    private bool dragging;
    private Vector3 lastInputWorld;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || (!dragging && Input.GetMouseButton(0)))
        {
            dragging = true;
            lastInputWorld = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        // While a unit is moved it follows the finger and the view stays.
        else if (dragging && Input.GetMouseButton(0) && RaycastThrow.Instance.activeUnitForReplace == null)
        {
            // The point under the finger stays under it.
            Vector3 inputWorld = cam.ScreenToWorldPoint(Input.mousePosition);
            Vector3 delta = lastInputWorld - inputWorld;
            delta.z = 0;
            FindCameraSize();
            transform.position = CheckForBorder(transform.position + delta);
            lastInputWorld = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        else
        {
            dragging = false;
        }
    }

    void OnDisable()
    {
        dragging = false;
    }

    /// <summary>
    /// Forgets the touch in progress: the next press starts a new drag.
    /// </summary>
    public void ResetTouch()
    {
        dragging = false;
    }

    public void FindCameraSize()
    {
        if (cam == null)
            cam = GetComponent<Camera>();
        float halfHeight = cam.orthographicSize;
        cameraSize = new Vector2(halfHeight * cam.aspect, halfHeight);
    }

    /// <summary>
    /// The camera position nearest to position whose view lies inside the borders; a view wider or
    /// taller than the map is centred on it.
    /// </summary>
    public Vector3 CheckForBorder(Vector3 position)
    {
        position.x = Clamp(position.x, clampTopLeft.x + cameraSize.x, clampRightBottom.x - cameraSize.x);
        position.y = Clamp(position.y, clampRightBottom.y + cameraSize.y, clampTopLeft.y - cameraSize.y);
        return position;
    }

    static float Clamp(float value, float min, float max)
    {
        return min > max ? (min + max) / 2f : Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// Brings the object to the middle of the view, gliding there over time, or at once.
    /// </summary>
    public void CenterToGameObject(GameObject target, bool smooth = true, float time = -1f)
    {
        FindCameraSize();
        Vector3 position = target.transform.position;
        position.z = transform.position.z;
        position = CheckForBorder(position);
        if (time < 0)
            time = centerTime;

        iTween.Stop(gameObject);
        if (smooth && time > 0)
            iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", time));
        else
            transform.position = position;
    }
}
