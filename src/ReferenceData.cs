/*
 * Serializes an array of an empty nested class as an asset.
 */
using UnityEngine;
public class ReferenceData : ScriptableObject
{
    [System.Serializable]
   public class SomeClass
    {


    }


public SomeClass[] array;

}
