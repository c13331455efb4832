/*
 * Points a SpringPanel at a horizontal target that centers a short row of grid children, and puts
 * the target at 0 for longer rows.
 */
using UnityEngine;



public class CenterItems : MonoBehaviour
{
    /*
     * Set scroll view target to center of item
    */

    public GameObject grid;
    public SpringPanel springPanel;
    public UIScrollView scroll;

    private int CenterChildrenEdge = 4;

    public void Center()
    {

        // Rows of more than 4 children only set target 0 and leave the spring panel's enabled
        // state unchanged.
        if (grid.transform.childCount > CenterChildrenEdge) {
            springPanel.target.x = 0;
            return;
        }

        // Integer division runs before RoundToInt, so this is the floor: 3 children pick index 1,
        // 4 pick index 2.
        int IndexOfItemToScrollTo = Mathf.RoundToInt(grid.transform.childCount / 2);

        int i = 0;
        Transform ItemToScrollTo = null;
        foreach (Transform trans in grid.transform) {
            if (i == IndexOfItemToScrollTo) {
                ItemToScrollTo = trans;
                break;
            }
            i++;
        }

        if (ItemToScrollTo == null) {
            return;
        }
        UIWidget wBounds = ItemToScrollTo.GetComponent<UIWidget>();
        if (wBounds == null) {
            return;
        }
        Bounds bounds = wBounds.CalculateBounds();
        // Example: 3 children with extents.x 50 give 50 × 2 + 25 = 125.
        float targX = bounds.extents.x *
                (CenterChildrenEdge + 1 - grid.transform.childCount) + bounds.extents.x / 2f;

        springPanel.target.x = targX; //Обновляем вход новыми координатами
        springPanel.enabled = true;
    }
}
