/*
 * Answers which sids are on sale in the current world. GetWorld picks the ShopWorldData whose
 * numeric name equals WorldManager.instance.currentWorldName parsed as an int. IsSelled checks the
 * chapters selected by the current scene's ShopItemTypes. ShopchapterData exposes the raw list
 * through ShopsidBase and a quest-filtered view through Shopsid, using the shared RelativeSids of
 * DataUtility.shopListData.
 */
using System.Collections.Generic;
using UnityEngine;
public class ShopListData : ScriptableObject
{
    [SerializeField]
    List<ShopWorldData> shopWorldDatas;

    public RelativeSids _relativeSids;

    [SerializeField]
    UpdateData updateData;

    public ShopListData()
    {
       
    }
    public ShopWorldData GetWorld()
    {
        for (int i = 0; i < shopWorldDatas.Count; i++)
        {
            // int.Parse throws if the world name is not an integer string.
            if (shopWorldDatas[i].name == int.Parse(WorldManager.instance.currentWorldName))
            {
                return shopWorldDatas[i];
            }
        }

        return null;
    }

    public bool IsSelled(int sid)
    {
        ShopItemType[] gtypes = SceneConfigManager.CurrentSceneConfig.ShopItemTypes;
        ShopWorldData world = GetWorld();
        if (world == null)
            return false;
        foreach (ShopItemType gt in gtypes)
        {
            // Each item type's integer value indexes shopchapt, and the unfiltered ShopsidBase is
            // checked.
            if (world.shopchapt[(int)gt].ShopsidBase.Contains(sid))
                return true;
        }

        return false;

    }


    /// <summary>
    /// Keeps the sids that the single-sid overload accepts, in input order.
    /// </summary>
    public List<int> IsSelled(List<int> sidlist)
    {
        List<int> res = new List<int>();
        foreach (int s in sidlist)
        {
            if (IsSelled(s))
                res.Add(s);
        }
        return res;
    }

    [System.Serializable]
    public class ShopWorldData
    {
        public int name;

        public ShopchapterData[] shopchapt;

    }

    [System.Serializable]
    public class ShopchapterData
    {

        [SerializeField]
        List<int> shopsid;

        public ShopchapterData()
        {
        }

       
        public List<int> Shopsid
        {

            get
            {
                return DataUtility.shopListData._relativeSids.IgnoredSids(shopsid);
            }
        }

        public List<int> ShopsidBase
        {

            get { return shopsid; }
            set { shopsid = value; }
        }
    }

}
