/*
 * Maps update ids between their short int and full string forms, records which updates each
 * network has, and keeps sid and quest lists for ignored or other-update content. Lookups over
 * updates use FirstOrDefault, and lookups over NetworksUpdates use a linear scan; both return the
 * first match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpdateData : ScriptableObject
{


    public List<int> ignoredSidListing;
    public List<int> ignoredQuestsListing;

    public List<int> decorSidListing;

    [System.Serializable]
    public class UpdateItemData
    {
        public string fullid;
        public int id;
        public string iconname;

        public List<int> quests;

    }

    [SerializeField]
    UpdateDataInfo[] NetworksUpdates;

    [SerializeField]
    UpdateItemData[] updates;

    [System.Serializable]
    public class NewUpdates
    {
        public string fulId;

        public List<int> sidList;

        public NewUpdates(string _id="",List<int> _sids = null)
        {
            this.fulId = _id;
            this.sidList = _sids;
        }
    }


    [SerializeField]
    List<NewUpdates> updateList;

    public string GetFullId(int shortID)
    {
        // Expects shortID to exist: with no match, FirstOrDefault gives null and reading fullid
        // throws.
        return updates.FirstOrDefault(item => item.id == shortID).fullid;
    }

    public int GetShortId(string fullID)
    {
        UpdateItemData d = updates.FirstOrDefault(item => item.fullid == fullID);

        // An unknown full id maps to 1 rather than failing.
        if (d == null)
            return 1;
        else
            return d.id;
    }

    [System.Serializable]
    public class UpdateDataInfo
    {
        public string id;

        public List<int> updatesId;

        public List<int> times;

        public bool HasUpdateID(int UiD)
        {
            // IndexOf gives -1 when the id is absent, so this is true exactly when updatesId
            // contains it.
            return updatesId.IndexOf(UiD) == -1 ? false : true;
        }

    }

    /// <summary>
    /// Ids are compared with string Equals, so a match must be exact and case-sensitive; returns
    /// null when no network matches.
    /// </summary>
    public UpdateDataInfo GetNetwork(string id)
    {
        for(int i = 0;i<NetworksUpdates.Length;i++)
        {
            if(NetworksUpdates[i].id.Equals(id))
            {
                return NetworksUpdates[i];
            }
        }

        return null;
    }

    public UpdateItemData GetUpdate(string fullid)
    {
       UpdateItemData item = updates.FirstOrDefault(item1 => item1.fullid == fullid);

        // A miss is logged, and null is still returned to the caller.
        if (item == null)
        {
            Debug.LogError("not fount update " + fullid);
        }
        return item;
    }

    public UpdateItemData GetUpdate(int id)
    {
        UpdateItemData item = updates.FirstOrDefault(item1 => item1.id == id);

        if (item == null)
        {
            Debug.LogError("not fount update " + id);
        }
        return item;
    }



    [SerializeField]
     List<int> _QuestFromOtherUpdates;


     /// <summary>
     /// True when _QuestFromOtherUpdates contains the quest id.
     /// </summary>
     public bool IsQuestFromOtherUpdates(int _qid)
     {
         return _QuestFromOtherUpdates.Contains(_qid);
     }

}
