/*
 * Creates a fixed number of item blocks under a container and relays UIWrapContent's item callback
 * as a BlockInitialized event carrying the block and its real index. Because blockCount is a byte,
 * there are at most 255 blocks.
 */
using System;
using UnityEngine;

public class WrapScroll : MonoBehaviour
{
    public UIWrapContent scrollWrap;

    public int BlocksCount { get; private set; }

    public event EventHandler<BlockInitEventArgs> BlockInitialized;

    public void Initialize(GameObject container, GameObject itemPref, byte blockCount)
    {
        BlocksCount = blockCount;
        for (var i = 0; i < BlocksCount; i++)
        {
            NGUITools.AddChild(container, itemPref);
        }
        scrollWrap.onInitializeItem = (obj, wrapIndex, realIndex) => InitializeBlock(obj, realIndex);

    }

    void InitializeBlock(GameObject obj, int index)
    {
        // Copying the event to a local keeps the null check and the call on the same handler list.
        var handler = BlockInitialized;
        if (handler != null)
        {
            handler(this, new BlockInitEventArgs { Item = obj, BlockIndex = index });
        }
    }
}

public class BlockInitEventArgs : EventArgs
{
    public GameObject Item
    {
        get;
        set;
    }

    public int BlockIndex { get; set; }
}
