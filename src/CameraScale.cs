using UnityEngine;

/// <summary>
/// Zooms the main camera with two fingers, between minSize and maxSize. Objects that keep their
/// size on screen (clouds, icons) follow OnCamera, given the zoom relative to the starting size.
/// </summary>
public class CameraScale : MonoSingleton<CameraScale>
{
    public delegate void cameraDelegate(float scale);

    public static event cameraDelegate OnCamera;

    // The zoom the last OnCamera gave, for objects that appear later.
    public static float currentCloudScale = 1f;

    public CameraControl cameraControl;
    public float minSize = 2f;
    public float maxSize = 10f;

    private Camera cam;
    private float startSize;
    private float lastPinch;

    protected override void Awake()
    {
        base.Awake();
        cam = GetComponent<Camera>();
        if (cameraControl == null)
            cameraControl = GetComponent<CameraControl>();
        startSize = cam.orthographicSize;
        currentCloudScale = 1f;
    }

    void Update()
    {
        if (Input.touchCount < 2)
        {
            lastPinch = 0;
            return;
        }

        float pinch = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
        if (lastPinch > 0 && pinch > 0)
        {
            // Fingers moving apart zoom in.
            SetSize(cam.orthographicSize * lastPinch / pinch);
        }
        lastPinch = pinch;
    }

    void SetSize(float size)
    {
        size = Mathf.Clamp(size, minSize, maxSize);
        if (Mathf.Approximately(size, cam.orthographicSize))
            return;

        cam.orthographicSize = size;
        if (cameraControl != null)
        {
            cameraControl.FindCameraSize();
            transform.position = cameraControl.CheckForBorder(transform.position);
        }

        currentCloudScale = size / startSize;
        if (OnCamera != null)
            OnCamera(currentCloudScale);
    }
}
