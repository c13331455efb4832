/*
 * Runs a production plot that turns a chosen storage recipe into timed output. Action checks and
 * takes the recipe's coin and energy price, writes a finish time into crafted and hands over to
 * StartWork. StartWork derives the remaining time, the output list and a growth threshold, starts
 * both animators and hooks Tick and RefreshTime onto static timer events. Tick counts productTime
 * down and, at zero, EndCycle unhooks those events and marks the plot ready. Collect then moves
 * the outputs into Stock and resets formulaId[0] to "0", so the unit is saved as idle. In a
 * friend's world no timer runs and only a grown picture is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EventDrivenCore;
using LitJson;
using UnityEngine;

public class MegaField : Unit,IProduct
{
    public MegaField()
    {

    }

    #region PRODUCTION_START_EVENT
    /// <summary>
    /// Static, so subscribers receive a call from every field instance; it is raised at the end of
    /// each StartWork that gets past the idle check, with the field as sender.
    /// </summary>
    public static event EventHandler FieldProductionStartEvent;
    #endregion

    private MaterialSample activePlantSample;
    public GameObject sample;
    public int productTime;
    private string fId;
    /// <summary>
    /// Set by EnablePlantSample to the first output sid as a string.
    /// </summary>
    public string productSid;
    /// <summary>
    /// Output sid to amount; StartWork fills every entry with capacity, not with the count stored
    /// in the recipe's outs.
    /// </summary>
    private Dictionary<int, int> outSidAndCount;
    public int outSid;
    /// <summary>
    /// Threshold on remaining time: once productTime drops below it, the grown sprite is shown.
    /// </summary>
    private int plantTime;
    private bool grownAnimation;
    /// <summary>
    /// startTime and finishTime are absolute times from UnixTime; their difference is the recipe
    /// duration.
    /// </summary>
    private int startTime;
    private int finishTime;
    private Animator animator;
    public Animator animator2;
    private JsonData data;
    public int AnimatedSid;

    public override void Start()
    {
        base.Start();

        //particles off
        var particles = GetComponentInChildren<ParticleSystem>();
        if (particles != null)
        {
            var parEm1 = particles.emission;
            parEm1.enabled = false;
        }

        // Reset here and after each Product, so the grown sprite switch fires once per cycle.
        grownAnimation = false;
        animator = GetComponent<Animator>();
        data = GameData.instance.jsonData["storage"][sid];

        // Units placed from the shop skip restoring saved progress, since they have none yet.
        if (!replace.fromShop)
        {
            if (unitData != null)
            {
                crafted = unitData.crafted;
                capacity = unitData.capacity;
            }
            if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD)
            {
                // Resuming is deferred until every unit is loaded; StartWorkOnAllUnitsLoad
                // detaches itself after the first call.
                UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
            }
            else
            {
                // Only the saved recipe is read; the timer is never started for a friend's world.
                FriendWorldAnimation(formulaId[0]);
            }
        }
        type = data["type"].ToString().ToLower();

        if (replace != null && !replace.fromShop)
        {
            replace.duplicatedDecor = true;
        }
    }

    private void StartWorkOnAllUnitsLoad()
    {
        StartWork(capacity, crafted, formulaId[0]);
        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
    }

    public override void OnHelp(object param)
    {
        // Pans the camera over two seconds to this field, with the target y two units below the
        // parent's position.
        iTween.MoveTo(Camera.main.gameObject,
            iTween.Hash("x", transform.position.x, "y", transform.parent.transform.position.y - 2, "time", 2f));
        var helpParam = param as OnHelpParameter;
        if (helpParam == null)
        {

            return;
        }
        // A collect request clicks even while the field is busy; any other request clicks only
        // when it is not.
        if (helpParam.Collect)
        {
            Clicked();
        }
        else
        {
            if (!cantClick)
            {
                Clicked();
            }
        }
        if (helpParam != null && !needCollect && !cantClick)
        {

        }
        else
        {
            Debug.LogError("Field Help: help parameter is null");
        }

    }

    public override void Clicked()
    {
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            GuestClicked();
            return;
        }
        // A finished crop is collected on the first click instead of opening a window.
        if (needCollect)
        {
            Collect(false);
        }
        else
        {
            base.Clicked();
        }
    }

    public override void OpenWindow()
    {
        // While growing, the speed-up window gets the cycle's start and finish times to show
        // progress.
        if (cantClick)
        {
            var ht = new Hashtable();
            ht.Add("startTime", startTime);
            ht.Add("finishTime", finishTime);
            WindowManager.instance.AddWindowToQueue<SpeedWindow>(WindowPriority.Low, ht);
        }
        else
        {
            WindowManager.instance.AddWindowToQueue<MegaFieldWindow>(WindowPriority.Low);
        }
    }

    /// <summary>
    /// paramsString is either "Gather" or a key into the storage recipes.
    /// </summary>
    public override void Action(string paramsString)
    {
        if (cantClick)
        {
            return;
        }
        // With a crop waiting, only "Gather" is accepted; it collects, and the "Gather" check
        // below then stops before any new recipe is started.
        if (unitState == Unit.UnitState.NeedCollect)
        {
            if (paramsString != "Gather")
            {
                return;
            }
            else
            {
                Collect(false);
            }
        }
        if (paramsString == "Gather")
        {
            return;
        }
        Dictionary<int, int> _price = new Dictionary<int, int>();
        JsonData need_price = GameData.instance.jsonData["storage"][paramsString];

        // Price keys are material sids stored as strings and are parsed to int along with their
        // amounts.
        foreach (string key in need_price["price"].Keys)
        {
            _price.Add(int.Parse(key), int.Parse(need_price["price"][key].ToString()));
        }
        // Only coin and energy are checked against stock before TakeAll; a shortage of either
        // stops here without taking anything.
        foreach (KeyValuePair<int, int> keyvalue in _price)
        {
            if (keyvalue.Key == Sid.Coin)
            {
                if (Stock.instance.GetMaterialCount(Sid.Coin) < keyvalue.Value)
                {
                    CreateHoldWindowForBank();
                    return;
                }
            }
            else if (keyvalue.Key == Sid.Energy)
            {
                if (Stock.instance.GetMaterialCount(Sid.Energy) < keyvalue.Value)
                {
                    CreateHoldWindowForPurchase();
                    return;
                }
            }
        }
        Stock.instance.TakeAll(_price);
        List<string> StatParams = new List<string>();
        StatParams.Add("Field");
        StatParams.Add("crafting");
        StatParams.Add(Sid.Coin.ToString());
        // Reads the coin entry of the price by key, so the recipe's price is expected to list a
        // coin amount.
        StatisticsCollector.instance.AddToStat(StatisticType.Action, _price[Sid.Coin], StatParams);

        int nowTime = UnixTime.instance.GetNowTime();
        // Finish time is now plus the recipe duration, e.g. now 1000 and duration 300 give crafted
        // 1300.
        crafted = nowTime + int.Parse(GameData.instance.jsonData["storage"][paramsString]["duration"].ToString());
        ParticleManager.instance.GenerateParticle(ParticleType.LightAir, this.transform);
        QuestManager.instance.CheckAction(type, "crafting", paramsString, 0.5f, 1);
        StartWork(capacity, crafted, paramsString);
    }


    void CreateHoldWindowForBank()
    {
    }


    void HoldWindow_CloseSimpleEventBank(object sender, SimpleArgs e)
    {
    }

    void PurWin_CloseWindowEvent(object sender, EventArgs e)
    {
    }

    void CreateHoldWindowForPurchase()
    {
    }

    void HoldWindow_CloseSimpleEventPurchase(object sender, SimpleArgs e)
    {
    }

    public override void AfterPurchase()
    {
        base.AfterPurchase();
    }

    public override void StartWork(int upgrade, int crafted, string fId)
    {
        // Resets the sprite to the empty field before anything else, so an idle field also shows
        // no crop.
        animator.SetInteger("SID", 0);
        capacity = upgrade;
        this.crafted = crafted;
        formulaId[0] = fId;
        // "0" or an empty id marks an idle field, as written by Collect, so nothing is started.
        if (formulaId[0] == "0" || formulaId[0] == string.Empty) return;

        // Remaining time comes from the stored finish time; a cycle that finished while the game
        // was closed gives zero or less, and the first Tick then ends it.
        productTime = crafted - UnixTime.instance.GetNowTime();
        finishTime = crafted;
        var data = GameData.instance.jsonData["storage"][fId];
        var outs = data["outs"];
        outSidAndCount = new Dictionary<int, int>();
        var outKeys = outs.Keys;
        outSid = 0; //id produced out
        foreach (string outS in outKeys)
        {
            //add produce
            outSidAndCount.Add(int.Parse(outS), capacity);
            // Only the first key becomes outSid and the fId field; later keys are still added as
            // outputs.
            if (outSid == 0)
            {
                outSid = int.Parse(outS);
                this.fId = outS;
            }
        }
        int productionDuration = int.Parse(data["duration"].ToString());
        // Integer arithmetic: duration 300 gives 200, duration 10 gives 6.
        plantTime = productionDuration * 2/3;
        startTime = finishTime - productionDuration;
        // Blocks recipe actions and makes clicks open the speed-up window until Product clears it.
        cantClick = true;
        //set in animation
        animator.SetTrigger("Product");
        animator2.SetTrigger("Product");
        // Both handlers stay attached until EndCycle or OnDestroy removes them.
        Timer.OnTick += Tick;
        UnixTime.OnServerTimeSync += RefreshTime;
        //sample
        EnablePlantSample(true);

        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

        EventHandler handler = FieldProductionStartEvent;
        if (handler != null)
        {
            handler.Invoke(this, EventArgs.Empty);
        }
    }

    private void Tick()
    {
        // Each tick lowers productTime by one; when it reaches zero or less, EndCycle runs
        // instead.
        if (productTime > 0)
        {
            if (!grownAnimation)
            {
                CheckForAnimation();
            }
            productTime--;
        }
        else EndCycle();
    }


    /// <summary>
    /// Both arguments are ignored; the method only switches the field into its ready-to-collect
    /// state.
    /// </summary>
    public void Product(int sid, int count) //count for magicfield
    {
        // Makes sure the crop sprite is set even if the cycle ended before the threshold was
        // crossed.
        if (!grownAnimation)
        {
            CheckForAnimation();
        }
        animator2.SetTrigger("Collect");
        animator.SetTrigger("Grown");
        grownAnimation = false;
        iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
        if (GetComponentInChildren<ParticleSystem>() != null)
        {
            var parEm = GetComponentInChildren<ParticleSystem>().emission;
            parEm.enabled = true;
        }
        needCollect = true;
        cantClick = false;
    }

    private void CheckForAnimation()
    {
        // With duration 300 and plantTime 200, the grown sprite appears once 100 has elapsed and
        // less than 200 remains.
        if (plantTime > productTime)
        {
            animator.SetInteger("SID", outSid);
            grownAnimation = true;
        }
    }


    public override void Collect(bool isConstruct)
    {
        needCollect = false;
        // isConstruct skips giving materials, particles and bonuses but still resets the field
        // below.
        if (!isConstruct)
        {
            foreach (KeyValuePair<int, int> keyValuePair in outSidAndCount)
            {
                int sid = keyValuePair.Key;
                int count = keyValuePair.Value;
                Stock.instance.Add(sid, count);

                // A failing quest lookup is logged per output and does not stop the remaining
                // outputs from being added.
                try
                {
                    QuestManager.instance.CheckAction(transform.parent.GetComponentInChildren<Unit>().type, "storage", sid.ToString(), count, 1);
                }
                catch
                {
                    Debug.LogError("No pair TYPE-EVENT in quest.json");
                }
            }
            if (GetComponentInChildren<ParticleSystem>() != null)
            {
                var parEm = GetComponentInChildren<ParticleSystem>().emission;
                parEm.enabled = false;
            }
            Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(outSidAndCount, transform.position));
        }

        EnablePlantSample(false);
        animator.SetTrigger("Collect");
        QuestManager.instance.CheckAction(type, "storage", sid, 0.5f, 1);
        // Persisted as idle, so StartWork returns early for this unit on the next load.
        formulaId[0] = "0";
        crafted = 0;
        //save to origin
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
        //part anim
        var part=ParticleManager.instance.GetParticle(ParticleType.Gather);
        // Reuses the gather prefab's own local position and rotation for the spawned effect.
        var particlePos = part.transform.localPosition;
        var particleRot = part.transform.localEulerAngles;
        ParticleManager.instance.GenerateParticle(ParticleType.Gather, transform, particlePos,5, particleRot);
    }

    public void EndCycle()
    {

        // crafted is set to now with formulaId kept, so a reload restarts StartWork with zero
        // remaining time and ends the cycle straight away, leaving the crop ready to collect.
        var nowTime = UnixTime.instance.GetNowTime();
        productTime = 0;
        Product(0, 0);
        Timer.OnTick -= Tick;
        UnixTime.OnServerTimeSync -= RefreshTime;
        crafted = nowTime;
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }
    /// <summary>
    /// Resynchronises the countdown from crafted whenever server time is synced, correcting drift
    /// from per-tick decrements.
    /// </summary>
    protected override void RefreshTime()
    {
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            return;
        }
        productTime = crafted - UnixTime.instance.GetNowTime();
    }

    private void FriendWorldAnimation(string formulaID)
    {
        int plantSid;
        if (int.Parse(formulaID) != 0)
        {
            var outKeys = GameData.instance.jsonData["storage"][formulaID]["outs"].Keys;
            // The loop overwrites outSid, so the last output key decides the sprite shown.
            foreach (string outS in outKeys)
            {
                plantSid = int.Parse(outS);
                outSid = plantSid;
            }
            animator.SetTrigger("Product");
            animator.SetInteger("SID", outSid);
            animator.SetTrigger("Grown");
        }
    }

    protected override void OnDestroy()
    {
        // The static events would otherwise still reference this destroyed object and keep calling
        // it.
        Timer.OnTick -= Tick;
        UnixTime.OnServerTimeSync -= RefreshTime;
        base.OnDestroy();
    }

    private void EnablePlantSample(bool product)
    {
        // Takes the first output key; this needs outSidAndCount to be filled by StartWork first.
        IEnumerator<int> enumerator = outSidAndCount.Keys.GetEnumerator();
        enumerator.MoveNext();
        productSid = enumerator.Current.ToString();
        if (activePlantSample == null)
        {
            GameObject gamObject = Instantiate(sample, Vector3.zero, Quaternion.identity);
            gamObject.transform.parent = transform;
            // Places the sample above the sprite: height 200 gives 190 × 0.0085 = 1.615, while
            // height 100 gives 0.765 and is raised to the 0.9 minimum.
            float posY = (GetComponent<SpriteRenderer>().sprite.rect.height - 10) * 0.01f * 0.85f;
            posY = posY < 0.9f ? 0.9f : posY;
            gamObject.transform.localPosition = new Vector3(0, posY , 0);
            gamObject.transform.localScale = Vector3.one * 0.65f;
            gamObject.transform.localEulerAngles = Vector3.zero;
            activePlantSample = gamObject.GetComponent<MaterialSample>(); //sample - can be main sample of plant field
            var sprites = gamObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (var r in sprites)
            {
                if (!Cloud.CheckCloud(r))
                {
                    r.sortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
                    // Child renderers are drawn on the field's layer and two orders above it,
                    // keeping their own relative order; renderers that Cloud.CheckCloud accepts
                    // are left unchanged.
                    r.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + r.sortingOrder + 2;
                }
            }
        }
        if (product)
        {
            // The sample receives the total cycle length, finishTime minus startTime, rather than
            // the remaining time.
            activePlantSample.Initialization(this, productSid, finishTime - startTime, true);
        }
        else
        {
            activePlantSample.MouseUp();
        }
    }
    #region IProduct implementation

    void IProduct.StartProduct()
    {
    }

    void IProduct.FinishProduct(bool wasAccelerated)
    {
    }

    #endregion
}
