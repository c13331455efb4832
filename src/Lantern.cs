/*
 * A clickable lantern that moves back and forth between spawn points given by LanternSpawner and,
 * when clicked, trades one energy for a treasure reward. Each pass is an iTween move whose
 * completion calls Respawn, which picks a new start and target, so the lantern keeps moving until
 * it is destroyed. Collecting jumps straight to a new path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class Lantern : Unit
{
    public string treasure;

    private JsonData data;
    private int speed;
    private float delay;
    private GameObject parent;
    private SpriteRenderer spriteRenderer;

    public override void Start()
    {
        type = StorageManager.GetSidType(int.Parse(sid));
        // The tween moves this parent object, not the lantern itself, so the parent's local
        // position is what changes.
        parent = transform.parent.gameObject;
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		Initialization(LanternSpawner.instance.lanternSpeed, LanternSpawner.instance.lanternDelay);
    }

    public void Initialization(int speed, int delay)
    {
        this.speed = speed;
        // The base delay is spread from half to one and a half times its value, e.g. 10 gives 5 to
        // 15 seconds before each move starts.
        this.delay = UnityEngine.Random.Range(delay * 0.5f, delay * 1.5f);

        Vector3 from = LanternSpawner.instance.GetPositionToSpawn();
        Vector3 to = LanternSpawner.instance.GetPostionToMove(from);
        StartMove(from, to);
    }

    public void StartMove(Vector3 from, Vector3 to)
    {
        parent.transform.localPosition = from;
        // The sprite is flipped whenever the target lies at or to the right of the start.
        if (to.x < from.x) spriteRenderer.flipX = false;
        else spriteRenderer.flipX = true;
        // When the move finishes, iTween calls Respawn on this object, which starts the next pass.
        iTween.MoveTo(transform.parent.gameObject, iTween.Hash("position", to, "speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "Respawn", "oncompletetarget", gameObject, "delay", delay));
    }

    private void Unblock() {
        ClickBlock.Blocked(false);
    }

    public override void Clicked()
    {
        // Clicks stay blocked for half a second, which keeps a quick second click from collecting
        // again.
        ClickBlock.Blocked(true);
        Invoke("Unblock", 0.5f);

        // Collecting needs one energy; without it, the energy purchase windows open.
        if (Stock.instance.CheckMaterial(Sid.Energy, 1))
            Collect(false);
        else {
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Energy, WindowPriority.Count);
        }
    }

    public override void OnHelp(System.Object param)
    {
        base.OnHelp(param);
        UnitMarkArrow.MarkWithArrow(gameObject, false);
    }

    public override void Collect(bool isConstruct)
    {
        StatData data = new StatData();
        data.StatType = StatisticType.Object;
        data.Controller = "gift";
        data.Action = "light";
        data.Sid = sid;

        Stock.instance.Take(Sid.Energy, 1, data);

        Dictionary<int, int> forFalling = new Dictionary<int, int>();
        forFalling.Add(Sid.Energy, 1);
        GameObject poof = new GameObject();
        poof.AddComponent<FallingProduct>();
        poof.GetComponent<FallingProduct>().WriteSoloMessage(forFalling, parent);

        AchivementManager.instance.CheckAction("gift", "light", int.Parse(sid), 1);

        treasure = StorageManager.GetSid(int.Parse(sid)).treasure;
        // The generated reward is copied into a new dictionary before it is added to the stock and
        // shown.
        Dictionary<int, int> treasureProduct = new Dictionary<int, int>(Treasures.instance.Generate(treasure, false, Treasures.TreasureType.FRIEND));
        Stock.instance.AddAll(treasureProduct);
        Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(treasureProduct, transform.position, true, 0.65f));

        QuestManager.instance.CheckAction("gift", "light", sid, 0.5f, 1);
        Respawn();
    }

    void Respawn() {
        // The running tween is stopped first so the old path cannot finish and call Respawn a
        // second time.
        iTween.Stop(parent);
        Vector3 from = LanternSpawner.instance.GetPositionToSpawn();
        Vector3 to = LanternSpawner.instance.GetPostionToMove(from);
        StartMove(from, to);
    }
}
