/*
 * Registers each worker hero with UserController and keeps it wandering. Awake gives it an ID from
 * a static counter starting at 1000 and stores it in slaves, and Start anchors walkCenter at its
 * grid position and starts the same 10 to 15 second wander loop that WalkenGolden uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventDrivenCore;
public class Worker : Hero
{

    void Awake()
    {
        heroSID = curMaxID;
        animator = GetComponent<Animator>();
        // The counter advances only when the ID was new; heroes created within 2 s of level load
        // also go into freeHero under this ID.
        if (!UserController.instance.slaves.ContainsKey(curMaxID))
        {
            UserController.instance.slaves.Add(curMaxID, this);
            curMaxID++;
        }
        if (Time.timeSinceLevelLoad < 2.0f)
        {
            UserController.instance.freeHero.Add(heroSID, GetComponent<Hero>());
        }
        int baseID = int.Parse(sid);
    }

    static int curMaxID = 1000;

    public override void Start()
    {
        GetComponent<Walk>().walkCenter = GetComponent<Replace>().positionInGrid;
        if (sid == "3")
        {
            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        StartCoroutine(StartWalk());
    }

    /// <summary>
    /// After one frame, adds the hero to freeHero under its sid unless InstanceManager reports it
    /// busy; Dictionary.Add throws if that key already exists.
    /// </summary>
    IEnumerator LoadFreeHeroes()
    {
        yield return new WaitForEndOfFrame();
        if (!InstanceManager.instance.IsPersonageBusy(int.Parse(sid)))
        {
            UserController.instance.freeHero.Add(int.Parse(sid), GetComponent<Hero>());
        }
    }

    public override void Clicked()
    {
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            return;
        }
    }
    public IEnumerator StartWalk()
    {
        Debug.Log("StartWalkWorker");
        float rndTime = UnityEngine.Random.Range(10f, 15f);
        yield return new WaitForSeconds(rndTime);
        if (!GetComponent<Walk>().walkStoped && !GetComponent<Walk>().IsWalked && !GetComponent<Replace>().fromShop)
        {
            GetComponent<Walk>().StartWalk();
        }
        StartCoroutine(StartWalk());
    }

    public override void StartWork(int upgrade, int crafted, string fId)
    {

    }

    //must be called only when a "Personage" is purchased 
    public override void AfterPurchase()
    {
        // Keys freeHero by the numeric sid, not by heroSID as Awake does, then records the
        // character as opened.
        int baseId = int.Parse(sid);
        UserController.instance.freeHero.Add(baseId, GetComponent<Hero>());
        UserController.instance.AddOpenCharacter(baseId);
    }

    public override void Collect(bool isConstruct)
    {

    }

    protected override void RefreshTime()
    {

    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            return;
        }
    }
}
