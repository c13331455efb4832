/*
 * Lets a Golden unit wander: Start anchors its Walk component's walkCenter at its grid position
 * and, if canWalk is set, runs a coroutine that every 10 to 15 seconds starts a wander walk unless
 * the unit is stopped, already walking or fromShop. Snail units open SnailInfoWindow, and only in
 * the Product state, instead of the base window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventDrivenCore;
public class WalkenGolden : Golden, IProduct
{
    Walk walk;
    public bool canWalk;

    [SerializeField]
    private bool isSnail;

    public override void Start()
    {
        base.Start();
        walk = GetComponent<Walk>();
        if (walk != null)
        {
            walk.walkCenter = replace.positionInGrid;
        }
        if (canWalk)
        {
            StartCoroutine(StartWalk());
        }
    }

    public IEnumerator StartWalk()
    {
        float rndTime = UnityEngine.Random.Range(10f, 15f);
        yield return new WaitForSeconds(rndTime);
        if (walk != null && !walk.walkStoped && !walk.IsWalked && !replace.fromShop)
        {
            walk.StartWalk();
        }
        // Each cycle starts a fresh copy of the coroutine, so the loop keeps running for the
        // object's lifetime.
        StartCoroutine(StartWalk());
    }

    public override void OpenWindow()
    {

        //show "SNAIL"
        if (!isSnail)
        {
            base.OpenWindow();
        }
        else if (unitState == UnitState.Product)
        {
            Hashtable ht = new Hashtable();
            ht.Add("unit", this);
            ht.Add("timer", unittimer);
            WindowManager.instance.AddWindowToQueue<SnailInfoWindow>(WindowPriority.Low, ht);
        }
    }

    protected override void CollectQuestAction()
    {
        QuestManager.instance.CheckAction("walkgolden", "storage", sid, 0.5f, 1);
    }
}
