/*
 * Holds a Unity asset of energy packs keyed by sid, each naming in _out the sid it yields, with a
 * price and a count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
public class EnergyData : ScriptableObject
{
    [SerializeField]
    private List<EnergySidData> energies;

    public List<int> GetPacksWithThisSid(int sid)
    {
        // Returns the sids of every pack whose _out matches, so a sid that no pack yields gives an
        // empty list, never null.
        return energies.Where(item => item._out == sid).Select(item => item.sid).ToList();
    }

    public EnergySidData GetSid(int sid)
    {
        // Returns the pack with this sid, or null.
        return energies.FirstOrDefault(item => item.sid == sid);
    }

    [Serializable]
    public class EnergySidData
    {
        public int sid;
        public int _out;
        public int price;
        public int count;
    }


}
