/*
 * Holds sale offers (saledata) and per-network money settings (moneydata). Both are found by
 * linear scan: GetActions by sid, which logs and returns null on a miss, and GetMoney by network
 * string, which returns null without logging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SalesData : ScriptableObject {



    [System.Serializable]
    public class saledata
    {
        public int sid;
        public int order;
        public int type;

        public bool more;

        public int quest;
        public int level;
        public int duration;

        public bool enabled;

        public bool aggresive;

        public int pay;

        public int time;

        public List<String> social;
        public List<int> socialprice;

        public List<int> items;
        public List<int> itemsCount;

        public List<int> extraItems;
        public List<int> extraItemsCount;
        /// <summary>
        /// social and socialprice are parallel lists: returns the price at the index of the first
        /// matching network id, or 1 when none matches. Example: social {a, b} and socialprice {5,
        /// 9} with id b gives 9.
        /// </summary>
        int GetPrice(string NetworkID)
        {
            for (int i = 0; i < social.Count; i++)
            {
                if (social[i].Equals(NetworkID))
                    return socialprice[i];
            }

            Debug.LogError("NetworkNotFound " + NetworkID);
            return 1;
        }

    }

    [System.Serializable]
    public class moneydata
    {
        public String social;
        public List<int> levels;
        public int startlevel;

        public int date_from;
        public int date_to;
        public int duration;
    
        public bool enabled;
    }

    public saledata[] actions;

    public moneydata[] moneys;

    public saledata GetActions(int sid)
    {
        for (int i = 0; i < actions.Length; i++ )
        {
            if (actions[i].sid == sid)
            {
                return actions[i];
            }
        }

        Debug.LogError("No island for zone " + sid.ToString());
        return null;
    }

    public moneydata GetMoney(string social)
    {
        for (int i = 0; i < moneys.Length; i++)
        {
            // String == compares values ordinally.
            if (moneys[i].social == social)
            {
                return moneys[i];
            }
        }

        return null;
    }
}
