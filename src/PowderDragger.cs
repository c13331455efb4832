using UnityEngine;

/// <summary>
/// Puts explosives from the stock on the map under the pointer and hands them to replace mode,
/// so the player drags them where they should blow up. The first kind in stock is used.
/// </summary>
public static class PowderDragger
{
    private static readonly int[] powderSids = { Sid.Dynamite, 651, 652 };

    public static void PutAndDragPowder()
    {
        foreach (int sid in powderSids)
        {
            if (Stock.instance.CheckMaterial(sid, 1))
            {
                int powderSid = sid;
                PrefabsManager.instance.TryLoadUnit(powderSid.ToString(), () => Put(powderSid));
                return;
            }
        }
    }

    private static void Put(int sid)
    {
        Vector2Int position = RaycastSingle.GetPositionInGrid(true);
        GameObject powder = DuplicateController.instance.DuplicateUnit(position, true, sid.ToString(), sid, 1);
        Replace replace = powder.GetComponentInChildren<Replace>();
        replace.fromShop = true;
        replace.isStart = true;
        RaycastThrow.Instance.activeUnitForReplace = replace.gameObject;
    }
}
