/*
 * Steps a wrapping linked-list scroll by one item per input. The direction comes from the mouse x
 * compared with tempPos.
 */
using UnityEngine;

public class SharpScrollWrap : SharpScroll
{
    public UIWrapContent wrapContent;
    public override void InitializeScroll()
    {
        base.InitializeScroll();
    }
    public float MaxIndex = 0;
    public float MinIndex = 0;
    protected override void ScrollInput()
    {
        // A negative value (drag left) moves to the next item, or to items.First past the end, and
        // raises Index. A positive value moves back, or to items.Last, and lowers Index. Index is
        // checked against MaxIndex and MinIndex, so stepping stops at those bounds even though the
        // list wraps. A value of zero changes nothing.
        float val = Input.mousePosition.x - tempPos.x;

        if (val < 0)
        {
            if (Index != MaxIndex)
            {
                if (curr_item.Next != null)
                {
                    curr_item = curr_item.Next;
                    Index++;
                }
                else
                {
                    curr_item = items.First;
                    Index++;
                }
            }


        }
        else if (val > 0)
        {
            if (Index != MinIndex)
            {
                if (curr_item.Previous != null)
                {
                    curr_item = curr_item.Previous;
                    Index--;
                }
                else
                {
                    curr_item = items.Last;
                    Index--;
                }
            }

        }

        Debug.Log("Scroll Index = " + Index);
    }
}
