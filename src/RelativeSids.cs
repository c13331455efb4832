/*
 * Filters sid lists by quest progress: BlockedQid and BlockedSidByQuest are parallel arrays, and
 * each sid is hidden until QuestManager.instance reports its paired quest as passed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.Events;
using CustomLogger;
[Serializable]
public class RelativeSids
{


    [SerializeField]
    int[] BlockedSidByQuest;
    [SerializeField]
    int[] BlockedQid;

    bool _isIgnoredSids = false;

    public bool HasAnyIgnoredSid
    {
        get
        {
            
            // Filtering is active only when both arrays are non-empty.
            if (BlockedSidByQuest.Length > 0 && BlockedQid.Length > 0)
                return true;
            else
                return false;
        }
    }

    public List<int> IgnoredSids(List<int> _list)
    {
        

        // With nothing to filter, the caller's own list instance is returned, not a copy.
        if (!HasAnyIgnoredSid)
            return _list;
        

        List<int> list = _list.ToList();

        

        List<int> IgnoredSidsList = new List<int>();


        // BlockedSidByQuest is read with the same index, so it must be at least as long as
        // BlockedQid. Example: BlockedQid {7} and BlockedSidByQuest {42} with quest 7 not passed
        // removes 42.
        for (int i=0; i < BlockedQid.Length;i++)
        {
            if (!QuestManager.instance.IsQuestPassed(BlockedQid[i]))
            {
                IgnoredSidsList.Add(BlockedSidByQuest[i]);
            }
        }


        foreach (int sid in IgnoredSidsList)
        {


            // Remove drops one occurrence for each blocked entry.
            if (list.Contains(sid))
            {
                DebugLogger.Log(this, "ignor:" + sid);
                list.Remove(sid);
               
            }
        }

       
        return list;
    }


}
