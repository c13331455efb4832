/*
 * When the unit is clicked, pans the main camera so the unit lands at a fixed viewport spot,
 * either the left-lower area or the lower centre. It then opens the unit's window once the pan
 * ends. While the tween runs, a unit mouse-down cancels the move. In the tutorial the camera is
 * not moved and the window opens at once.
 */
using UnityEngine;

public class ProdwindowShift : MonoBehaviour
{
    public Unit unit;
    private Window window;

    private CameraControl cam_con;
    private UIWidget widget;
    private Unit build;

    [SerializeField]
    bool LeftPostition;
    
	void Start()
    {
        cam_con = Camera.main.GetComponent<CameraControl>();
        // build is always this object's own Unit and is the one whose window finish opens. unit,
        // which may be set in the inspector, decides where the camera looks.
        build = GetComponent<Unit>();
        if (unit == null)
            unit = GetComponent<Unit>();

        // The handler checks enabled at click time, so disabling the component turns the pan off
        // without removing the subscription.
        unit.ClickEvent += delegate(object o, System.EventArgs e)
        {
            if (enabled)
            {
                temp();
            }
        };
    }
    void temp()
    {
        RaycastHit hit;
        Ray ray;
        // Both rays are cast only against the "World" layer, so UI and other layers never give the
        // ground point.
        if (LeftPostition)
            ray = Camera.main.ViewportPointToRay(new Vector3(0.25f, 0.35f, 0));
        else
            ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.3f, 0));
        bool check = Physics.Raycast(ray, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("World"));
        if (!check)
            return;

        // f1 is the ground point under the chosen viewport spot, and f2 is the ground point under
        // the unit.
        Vector3 f1 = hit.point;

        Vector3 unitViewpoint = Camera.main.WorldToViewportPoint(unit.transform.position);
        unitViewpoint.z = 0;
        ray = Camera.main.ViewportPointToRay(unitViewpoint);
        check = Physics.Raycast(ray, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("World"));
        if (!check)
            return;

        Vector3 f2 = hit.point;
        // Moving the camera by f2 - f1 brings the unit's ground point to the chosen spot. For
        // example, with f1 = (10,0,5) and f2 = (14,0,9), df = (4,0,4) and the camera shifts by
        // (4,0,4).
        Vector3 df = f2 - f1;
        
        
        Vector3 newPos = Camera.main.transform.localPosition;
        newPos += df;

        CameraControl ccont = Camera.main.GetComponent<CameraControl>();
        // The camera size is recalculated before clamping, so CheckForBorder keeps the target
        // inside the map limits for the current zoom.
        ccont.FindCameraSize();
        newPos = ccont.CheckForBorder(newPos);

        // Subscribed before the tween starts, so a unit mouse-down during the pan stops the
        // camera. finish and DestroyaCameraTween both remove this handler.
        RaycastThrow.OnMouseDownUnit += new RaycastThrow.raycastDelegate(DestroyaCameraTween);

        if (UserController.instance.isTutorial)
            finish();
        else
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", newPos, "time", 0.5f, "oncomplete", "finish", "oncompletetarget", this.gameObject));
    }



    void calculate(Window wnd)
    {
        NGUITools.SetActive(wnd.gameObject, false);

        adjustProdWnd(unit.transform.position);

        Vector3 dv = CalculateDV();

        Vector3 newPos = Camera.main.transform.position + dv;
        newPos = unit.transform.position;
        newPos.z = Camera.main.transform.position.z;
        Debug.LogError("calculate");
        if (dv.magnitude > 0)
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", newPos, "time", 0.5f, "oncomplete", "finish", "oncompletetarget", this.gameObject));
        else
            Debug.LogError("calculate_magnitude>0");
    }

    Vector3 CalculateDV()
    {

        Vector3 topLeftWidgetCorner = widget.worldCorners[1];
        Vector3 downRightWidgetCorner = widget.worldCorners[3];

        Vector3 widgetTopLeftViewport = UICamera.mainCamera.WorldToViewportPoint(topLeftWidgetCorner);
        Vector3 widgetDownRightViewport = UICamera.mainCamera.WorldToViewportPoint(downRightWidgetCorner);
        Vector3 widgetCenter = UICamera.mainCamera.WorldToViewportPoint(widget.worldCenter);


        float z = Mathf.Abs(Camera.main.transform.position.z);
        widgetCenter.z = z;
        Vector3 centerOfRightWorld = Camera.main.ViewportToWorldPoint(widgetCenter);


        if (widgetTopLeftViewport.x < 0)
        {
            widgetCenter.x -= widgetTopLeftViewport.x;
        }
        if (widgetTopLeftViewport.y > 1)
        {
            widgetCenter.y -= (widgetTopLeftViewport.y - 1);
        }
        if (widgetDownRightViewport.x > 1)
        {
            widgetCenter.x -= (widgetDownRightViewport.x - 1);
        }
        if (widgetDownRightViewport.y < 0)
        {
            widgetCenter.y -= widgetDownRightViewport.y;
        }

        Vector3 newWorldPosition = UICamera.mainCamera.ViewportToWorldPoint(widgetCenter);
        window.transform.position = newWorldPosition;

        newWorldPosition = centerOfRightWorld;
        newWorldPosition.z = Camera.main.transform.position.z;
        Camera.main.transform.position = newWorldPosition;

        Vector3 widgetRightNewViewport = Camera.main.ViewportToWorldPoint(widgetCenter);
        Vector3 delta = centerOfRightWorld - widgetRightNewViewport;
        delta.z = 0f;
        return delta;
    }
    void applyDV(Vector3 dv)
    {
        Camera.main.transform.position += dv;
        adjustProdWnd(unit.transform.position);
    }

    void adjustProdWnd(Vector3 unitPos)
    {
        Vector3 windowShift = new Vector3(0f, 0f);
        Vector3 unitPosViewport = Camera.main.WorldToViewportPoint(unitPos);

        Vector3 newWindowPosition = UICamera.mainCamera.ViewportToWorldPoint(unitPosViewport + windowShift);
        newWindowPosition.z = 0f;
        window.transform.position = newWindowPosition;

    }

    public void DestroyaCameraTween()
    {
        RaycastThrow.OnMouseDownUnit -= new RaycastThrow.raycastDelegate(DestroyaCameraTween);
        iTween.Stop(Camera.main.gameObject);
    }

    public void finish()
    {
        RaycastThrow.OnMouseDownUnit -= new RaycastThrow.raycastDelegate(DestroyaCameraTween);
        if (WindowManager.instance.IsQueueEmpty())
            build.OpenWindow();
    }


}
