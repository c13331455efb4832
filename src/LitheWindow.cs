/*
 * A tooltip window that places itself at a given "pos" and lifts its background and label above
 * the tip parent's NGUI depth. After each SetText it refits the background to the text.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class LitheWindow : TipWindow
{
    public UISprite background;

    public override void Initialize(params object[] args)
    {
        base.Initialize(args);
        Debug.LogError("Initialize LitheWindow " + (background != null));
        if (hash.Contains("pos"))
        {
            Vector3 pos = (Vector3)hash["pos"];
            if (background != null)
            {
                // Each layer gets 50 above the next free depth: the background over the tip
                // parent, then the label over the background.
                background.depth = NGUITools.CalculateNextDepth(tipParent) + 50;
                labelText.depth = NGUITools.CalculateNextDepth(background.gameObject) + 50;
            }
            else
                labelText.depth = NGUITools.CalculateNextDepth(tipParent) + 50;
            transform.localPosition = pos;
        }
    }

    public override void SetText(string text)
    {
        base.SetText(text);
        CalculateBounds();
    }

    public virtual void CalculateBounds()
    {
        if (background != null)
        {
            // Size is the printed text size times the label's scale, plus the label's offset. For
            // example, printed 100×20 at scale 1 with offset (5, -3) gives 105×23.
            Vector2 textSize = labelText.printedSize;
            Vector3 scale = labelText.transform.localScale;
            textSize.x *= scale.x;
            textSize.x += Math.Abs(labelText.transform.localPosition.x);
            textSize.y *= scale.y;
            textSize.y += Math.Abs(labelText.transform.localPosition.y);

            // The background is resized only while the tutorial world state is on and the tutorial
            // window is showing. It is set 10 under the size (95×13 above), and the label is moved
            // to half of that plus 9 up, which is (47, 15) by integer division.
            if (WorldManager.instance.worldState == WorldState.TUTORIAL && WindowManager.instance.GetWindow<TutorialWindow>().gameObject.activeInHierarchy)
            {
                background.width = Mathf.RoundToInt(textSize.x) - 10;
                background.height = Mathf.RoundToInt(textSize.y) - 10;
                labelText.transform.localPosition = new Vector3(background.width / 2, background.height / 2 + 9f, 0);
            }
        }
    }
}
