using UnityEngine;

/// <summary>
/// The catalogue of materials and buildings by sid (the StorageList asset). A sid the catalogue
/// lacks reads as an entry of sid 0 with no type.
/// </summary>
public static class StorageManager
{
    public static StorageList storagelist { get { return ScriptableObjectManager.Instance.GetData<StorageList>(); } }

    public static StorageList.SidOnMapObject GetSid(int sid)
    {
        return storagelist.FindBySid(sid);
    }

    /// <summary>
    /// The storage type ("material", "building", "reals"...), or null for an unknown sid.
    /// </summary>
    public static string GetSidType(int sid)
    {
        return GetSid(sid).type;
    }

    /// <summary>
    /// The title in the player's language; the locale key itself when the locale lacks it.
    /// </summary>
    public static string GetSidTitle(int sid)
    {
        return Locale.__e("storage:" + sid + ":title");
    }

    /// <summary>
    /// The first of the sids that the catalogue knows, or 0 when it knows none.
    /// </summary>
    public static int GetExistSid(int[] sids)
    {
        foreach (int sid in sids)
        {
            if (GetSid(sid).sid == sid && sid != 0)
                return sid;
        }
        return 0;
    }
}
