using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Collections and their materials, from the storage catalogue (collections_material and
/// collections_collections, paired by index).
/// </summary>
public class CollectionManager
{
    static CollectionManager _instance;
    public static CollectionManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new CollectionManager();
            return _instance;
        }
    }

    /// <summary>
    /// The materials of a collection, in catalogue order; empty for an unknown collection.
    /// </summary>
    public List<int> GetCollectionSid(int collectionSid)
    {
        StorageList storage = StorageManager.storagelist;
        List<int> materials = new List<int>();
        for (int i = 0; i < storage.collections_collections.Count; i++)
        {
            if (storage.collections_collections[i] == collectionSid)
                materials.Add(storage.collections_material[i]);
        }
        return materials;
    }

    public bool IsCollectionalMaterial(int sid)
    {
        return StorageManager.storagelist.collections_material.Contains(sid);
    }

    /// <summary>
    /// Help for finding a collection material: a window with its collection's title and the
    /// material's description (where it is found). False for a material of no collection.
    /// </summary>
    public bool SearchBySid(int sid)
    {
        if (!IsCollectionalMaterial(sid))
            return false;
        int collection = StorageManager.storagelist.GetCollectionByMaterial(sid);
        Hashtable param = new Hashtable();
        param.Add("title", StorageManager.GetSidTitle(collection));
        param.Add("message", Locale.__e("storage:" + sid + ":description"));
        param.Add("incomeSprite", sid.ToString());
        WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, param);
        return true;
    }
}
