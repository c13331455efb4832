/*
 * Stores table recipes as RecepteFeeder structs and finds them by crafted sid or eaten sid with a
 * linear scan that returns the first match. RecepteFeeder is a struct, so results are copies, and
 * a miss returns default(RecepteFeeder) with every field 0.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class TableData : ScriptableObject
{
    [Serializable]
    public struct RecepteFeeder
    {
        public int tablesid;
        public int eatsid;
        public int fishsid;
        public int craftsid;
        public int craftcount;

        public int index;
    }

     [SerializeField]
    List<RecepteFeeder> Tablereceptes = new List<RecepteFeeder>();

    public RecepteFeeder inttest;
    public int _time;
    public int _pest;

    public RecepteFeeder GetRecepteByCraft(int sid)
    {
        foreach (RecepteFeeder rf in Tablereceptes)
        {

            if (rf.craftsid == sid)
            {
                return rf;
            }
        
        }

        return new RecepteFeeder();
    }

    public int[] GetListOfEat()
    {
        // Eaten sids in list order, with duplicates kept.
        return  Tablereceptes.Select(c => c.eatsid).ToArray();
    }    

    public RecepteFeeder GetRecepteByEat(int eatsid)
    {
        foreach (RecepteFeeder rf in Tablereceptes)
        {

            if (rf.eatsid == eatsid)
            {
                return rf;
            }

        }

        return new RecepteFeeder();
    }

    void AddRecepte(int sid, int eatsid, int fishsid, int craftsid,int craftcount)
    {
        RecepteFeeder rf;
        rf.tablesid = sid;
        rf.eatsid = eatsid;
        rf.fishsid = fishsid;
        rf.craftsid = craftsid;
        rf.craftcount = craftcount;
        // Count is read before Add, so index records the entry's position in the list: the first
        // recipe gets 0.
        rf.index = Tablereceptes.Count;
        Tablereceptes.Add(rf);
    }

}
