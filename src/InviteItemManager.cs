/*
 * A MonoBehaviour whose only member is an empty public constructor.
 */
using UnityEngine;
using LitJson;

public class InviteItemManager : MonoBehaviour
{
    
    
    public InviteItemManager()
    {
    }
}
