/*
 * Keeps an editable list of ints, which newList replaces with an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class IgnorSidList : MonoBehaviour
{
    [SerializeField]
    public List<int> _ignorList;

    public void newList() { _ignorList = new List<int>(); }
}
