/*
 * Shows a tutorial hint arrow, with an optional glow, on a button and reports its first click to
 * TutorialController, after which the component removes itself. On objects without a
 * RectTransform, ShowArrow uses Tip.PutTipUI and sizes the arrow from the UIWidget or the
 * BoxCollider; on RectTransform objects it uses UITip.PutTipNewUI. AddArrow picks the prefab and
 * the flags that ShowArrow reads. Help and HelpNew call ShowArrow only if no arrow of the matching
 * kind is recorded yet. HideArrow destroys whichever arrow and glow exist.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour
{
    [SerializeField]
    private bool arrowOnTop;

    [SerializeField]
    private bool backLight;

    [SerializeField]
    private GameObject helpArrow;

    [SerializeField]
    private GameObject backLightGO;

    [SerializeField]
    private UISprite background;

    private Tip arrw_tip;

    private UITip arrw_tipUI;

    private bool wasClicked;

    public void TutorialButtonClicked()
    {
        // Destroy(this) is deferred to the end of the frame, so the flag stops a second click in
        // the same frame from being reported twice.
        if (!wasClicked)
        {
            HideArrow();
            TutorialController.instance.TutorialUnitClick(isBonus: false);
            wasClicked = true;
            Object.Destroy(this);
        }
    }

    [ContextMenu("CheckButton")]
    public void CheckButton()
    {
        // Clearing the flag lets a later click be reported again; the arrow is shown only if a
        // prefab is set.
        wasClicked = false;
        if (!(helpArrow == null))
        {
            ShowArrow();
        }
    }

    public void ShowArrow()
    {
        // This 200 by 65 size is used when the object has neither a UIWidget nor a BoxCollider.
        Vector2 vector = new Vector2(200f, 65f);
        if (GetComponent<RectTransform>() == null)
        {
            if (GetComponent<UIWidget>() != null)
            {
                vector = new Vector2(GetComponent<UIWidget>().width, GetComponent<UIWidget>().height);
            }
            else if (GetComponent<BoxCollider>() != null)
            {
                vector = new Vector2(GetComponent<BoxCollider>().size.x, GetComponent<BoxCollider>().size.y);
            }
            arrw_tip = ((!arrowOnTop) ? Tip.PutTipUI(base.gameObject, helpArrow, "parSize", vector, "dir", ArrowUITip.Direction.Left) : Tip.PutTipUI(base.gameObject, helpArrow, "parSize", vector, "dir", ArrowUITip.Direction.Top));
            if (backLight)
            {
                // Without an assigned background, the sprite on the UIButton tweenTarget is used,
                // or else the first UISprite in the children, so a UIButton is required on this
                // path.
                if (background == null)
                {
                    GameObject tweenTarget = GetComponent<UIButton>().tweenTarget;
                    if (tweenTarget != null)
                    {
                        background = tweenTarget.GetComponent<UISprite>();
                    }
                    else
                    {
                        background = GetComponentInChildren<UISprite>();
                    }
                }
                // The glow sits at the button's origin, 24 wider, 29 taller and one depth below
                // the background, so it is drawn behind it; a 100 by 40 background gives a 124 by
                // 69 glow.
                backLightGO = Object.Instantiate(PrefabsManager.instance.UIGlow);
                backLightGO.transform.parent = base.transform;
                backLightGO.transform.localPosition = default(Vector3);
                backLightGO.transform.localScale = new Vector3(1f, 1f, 1f);
                UISprite component = backLightGO.GetComponent<UISprite>();
                component.width = background.width + 24;
                component.height = background.height + 29;
                component.depth = background.depth - 1;
            }
        }
        if (GetComponent<RectTransform>() != null)
        {
            vector = new Vector2(GetComponent<RectTransform>().rect.width, GetComponent<RectTransform>().rect.height);
            // Any earlier arrow is removed first, so arrw_tipUI refers to only one uGUI arrow.
            HideArrow();
            arrw_tipUI = UITip.PutTipNewUI(base.gameObject.GetComponent<RectTransform>(), helpArrow, arrowOnTop ? ArrowUITip.Direction.Top : ArrowUITip.Direction.Left, string.Empty);
        }
    }

    public void HideArrow()
    {
        if (arrw_tip != null && arrw_tip.gameObject != null)
        {
            Object.Destroy(arrw_tip.gameObject);
        }
        if (arrw_tipUI != null && arrw_tipUI.gameObject != null)
        {
            Object.Destroy(arrw_tipUI.gameObject);
        }
        if (backLightGO != null)
        {
            Object.Destroy(backLightGO);
        }
    }

    public GameObject GetArrowGO()
    {
        // Only valid after ShowArrow has created a uGUI arrow; until then arrw_tipUI is null.
        return arrw_tipUI.gameObject;
    }

    public void HelpNew()
    {
        // HelpNew always asks for a top arrow without glow.
        AddArrow(needglow: false, _arrowOnTop: true);
        if (arrw_tipUI == null)
        {
            ShowArrow();
        }
    }

    public void Help()
    {
        // Only the non-RectTransform arrow is checked, so on RectTransform objects each call runs
        // ShowArrow and replaces the arrow.
        if (arrw_tip == null)
        {
            ShowArrow();
        }
    }

    public void AddArrow(bool needglow = false, bool _arrowOnTop = false)
    {
        // Objects without a RectTransform get the UIArrow prefab, and RectTransform objects get
        // UIArrowNew.
        if (GetComponent<RectTransform>() == null)
        {
            helpArrow = PrefabsManager.instance.UIArrow;
            backLight = needglow;
            arrowOnTop = _arrowOnTop;
        }
        else
        {
            helpArrow = PrefabsManager.instance.UIArrowNew;
            backLight = needglow;
            arrowOnTop = _arrowOnTop;
        }
    }
}
