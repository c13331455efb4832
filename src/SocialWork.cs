/*
 * A plain class whose only member is an empty public constructor.
 */
using UnityEngine;
using LitJson;

public class SocialWork
{
    
    public SocialWork()
    {
    }
}
