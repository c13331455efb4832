/*
 * Base tooltip component. PutTipUI adds the prefab as a child with NGUITools, while PutTip
 * instantiates it and reparents it. Both record the parent and pass the args to Initialize before
 * returning. Initialize turns the args into a hashtable and reads the optional parSize and locPos
 * keys, and DestroyTip raises DestroyEvent.
 */
using System;
using System.Collections;
using UnityEngine;

public class Tip : MonoBehaviour
{
    public event EventHandler DestroyEvent;
    protected Hashtable hash;
    public float Width { get; set; }
    public float Height { get; set; }

    public GameObject tipParent { get; set; }

    public Vector2 parentSize { get; set; }

    public static Tip PutTipUI(GameObject parent, GameObject tipPrefab, params object[] args)
    {
        GameObject res = NGUITools.AddChild(parent, tipPrefab);
        Tip tip = res.GetComponent<Tip>();
        tip.tipParent = parent;
        tip.Initialize(args);
        return tip;
    }

    public static Tip PutTip(GameObject parent, GameObject tipPrefab, params object[] args)
    {
        GameObject behaviour = Instantiate(tipPrefab);
        Tip tip = behaviour.GetComponent<Tip>();
        tip.transform.parent = parent.transform;
        tip.tipParent = parent;
        tip.Initialize(args);
        return tip;
    }

    // Initialize tip
    public virtual void Initialize(params object[] args)
    {

        hash = Helper.Hash(args);

        // A null table is replaced by an empty one, so subclasses can read hash without null
        // checks.
        if (hash == null)
        {
            hash = new Hashtable();
        }
        if (hash.ContainsKey("parSize"))
        {
            parentSize = (Vector2)hash["parSize"];
        }
        else
        {
            // Without parSize, the parent size defaults to zero.
            parentSize = Vector2.zero;
        }

        if (hash.ContainsKey("locPos"))
        {
            transform.localPosition = (Vector3)hash["locPos"];
        }


    }

    virtual public void DestroyTip()
    {
        EventHandler handler = DestroyEvent;
        if (handler != null) handler(this, EventArgs.Empty);
    }
}
