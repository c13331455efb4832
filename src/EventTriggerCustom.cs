using UnityEngine;

public class EventTriggerCustom : MonoBehaviour
{
    IZoneHightlighInput currentController;

    // Start is called before the first frame update
    void Start()
    {
        currentController = new ZoneHightlighMobile();
        currentController.Init();
    }

    private void OnDestroy()
    {
        // Null if Start never ran, in which case there are no ClickBlock subscriptions to remove.
        if (currentController != null)
        {
            currentController.OnDestroy();
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (currentController != null)
        {
            currentController.CheckInput();
        }
    }
}
