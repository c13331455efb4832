/*
 * Runs one production building: StartProduction stores the chosen recipe in unitData.craftformula,
 * starts a UnitTimer and uses up one point of capacity. The IProduct callbacks move unitState from
 * Product to WaitToCollect, and the spawned fish's arrival moves it on to NeedCollect, after which
 * a click collects one item. When capacity reaches zero the unit becomes blocked and a pest
 * appears, until a click spends MaterialForPest to clear it. The fish and pest movements chain
 * through iTween "oncomplete" callbacks, so the private methods invoked by name must keep their
 * names.
 */
using EventDrivenCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Director;

public class Feeder : Unit, IProduct {

    /// <summary>
    /// Created lazily in Start or StartProduction; FinishWork and OpenWindow's Product branch use
    /// it without a null check.
    /// </summary>
    private ITimer unittimer;
    /// <summary>
    /// Assigned only in CreateSample (called from StartProduct); Fish_arrive and Collect
    /// dereference it, so they rely on StartProduct having run first.
    /// </summary>
    private MaterialSample sample;
    /// <summary>
    /// Set when capacity runs out, cleared in Pest_Remove; while true, OpenWindow shows only the
    /// notice and Clicked will not collect.
    /// </summary>
    [SerializeField]
    private bool blocked;
    /// <summary>
    /// Stock item id of which one unit is taken per pest removal in Clicked.
    /// </summary>
    [SerializeField]
    private int MaterialForPest;

    /// <summary>
    /// These four public fields are copied from live state every frame by Update; nothing else in
    /// this class reads them.
    /// </summary>
    public new  UnitState us;
    public int countFormula0;
    public int _crafted;
    public int _capacity;

    public GameObject[] FishPrefabs;
    public AnimationClip[] FishClips;

    GameObject Fish;
    GameObject Pest;

    /// <summary>
    /// -1 means no pending help target; OnHelp sets it, OpenWindow consumes it and resets it to -1.
    /// </summary>
    int _helpSid = -1;

    /// <summary>
    /// Passed as iTween's "speed" option for every fish and pest move.
    /// </summary>
    int speed = 2;

    public override void StartWork(int upgrade, int crafted, string fId)
    {
        base.StartWork(upgrade, crafted, fId);
        Debug.LogError("ERROR - StartWork");
    }
    protected override void Product()
    {
        Debug.LogError("ERROR -product");
    }

    /// <summary>
    /// The help target comes from jsonData["target"][0] or from a numeric string param; the result
    /// is then routed through the normal tap path in Clicked.
    /// </summary>
    public override void OnHelp(object param)
    {
        base.OnHelp(param);
        UnitMarkArrow.MarkWithArrow(gameObject, false);
        OnHelpParameter _params = param as OnHelpParameter;
        if (_params != null)
        {
            if (_params.jsonData != null && _params.jsonData.Keys.Contains("target"))
            {

                // int.Parse throws if the first target entry is not numeric.
                _helpSid = int.Parse(_params.jsonData["target"][0].ToString());
            }
        }

        if (param as string != null)
        {
            // TryParse writes 0 into _helpSid when the string is not numeric, overwriting any
            // value set above.
            if (int.TryParse(param as string, out _helpSid)) { }


        }

        if (_helpSid == int.Parse(sid)) { _helpSid = 63; }
        Clicked();

    }

    #region IProduct implementation

    void IProduct.FinishProduct(bool wasAccelerated)
    {
        base.Product();
        // The state is set before UpdateUnit so the saved unit already reads WaitToCollect, which
        // makes Clicked and OpenWindow ignore the unit until the fish arrives.
        unitState = UnitState.WaitToCollect;
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

        TableData.RecepteFeeder rec = DataUtility.tableData.GetRecepteByCraft(unitData.craftformula);

        CreateFish(rec.fishsid.ToString(), replace.positionInGrid + new Vector2(50f, 50f));
        Push(PushTriggers.FinishProduct);

    }

    public void StartProduction(string sid)
    {
        // Example: sid "12" stores 12 as craftformula, which later picks the fish clip, the sample
        // sprite and the collected item.
        unitData.craftformula = int.Parse(sid);


        if (unittimer == null)
        {
            unittimer = new UnitTimer(this);
        }
        unittimer.StartTimer(int.Parse(sid));
        // Only the decrement that lands exactly on 0 blocks the unit and spawns a pest; e.g.
        // capacity 1 becomes 0 and triggers it.
        capacity--;
        if (capacity == 0)
        {
            Debug.Log("Blocked");
            blocked = true;
            CreatePest(replace.positionInGrid + new Vector2(50f, 50f));
        }




    }

    public override void FinishWork()
    {

        // Delegates to the timer created in Start or StartProduction.
        unittimer.FinishWork();
    }

    void IProduct.StartProduct()
    {
        unitState = UnitState.Product;
        Push(PushTriggers.StartProduct);
        CreateSample(unitData.craftformula);
    }

    #endregion

    /// <summary>
    /// Non-shop units either create a friend bonus (friend world at sufficient level) or restore
    /// their timer, then rebuild the blocked state and pest if capacity was saved at zero or below;
    /// shop-placed units just get fresh capacity from the table.
    /// </summary>
    public override void Start()
    {
        type = (SourceType)StorageManager.GetSidType(int.Parse(sid));
        base.Start();
        UnitsManager.instance.AddBuilding();
        GetComponent<Replace>().oldSortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
        if (!replace.fromShop)
        {
            if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD && unitLevel >= openProductLevel)
            {

                CreateFriendBonus();
            }
            else
            {
                if (unittimer == null)
                {
                    unittimer = new UnitTimer(this);
                }
                unittimer.OnLoad();
            }

            if(capacity <= 0)
            {
                blocked = true;
                CreatePest(replace.positionInGrid + new Vector2(50f, 50f));
            }
           
        }

        else
        {
           
            // Fresh capacity equals the table's _pest value, the same reset Pest_Remove performs.
            capacity = ScriptableObjectManager.Instance.GetData<TableData>()._pest;
        }
    }

    private void Update()
    {
        us = unitState;
        countFormula0 = unitData.craftformula;
        _crafted = crafted;
        _capacity = capacity;
    }


    /// <summary>
    /// Checks run in priority order: pending help target 396, friend world, blocked, then the
    /// production state, so only the first matching case opens a window.
    /// </summary>
    public override void OpenWindow()
    {
        Hashtable _params = new Hashtable();


        if(_helpSid == 396)
        {
            _params.Add("title", Locale.__e("storage:396:title",null));
            _params.Add("message", Locale.__e("storage:396:description", null));
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.Normal, _params, SimpleWindowType.Default);
            _helpSid = -1;
            return;
        }

        if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            return;
        }

        



        if (blocked)
        {
            _params.Add("title", Lang.localeDictionary["flash:1504165053097"]);
            _params.Add("message", Lang.localeDictionary["flash:1478019034297"]);
            _params.Add("incomeSprite", "697");
           

            // FindSachok unsubscribes itself, so each subscription fires on one window close only.
            SimpleWindow.CloseSimpleEvent += FindSachok;
            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, _params);
            return;
        }


        if (unitState != UnitState.Product)
        {
            // The help target is consumed here even when the WaitToCollect check below returns
            // without opening a window.
            if (_helpSid != -1)
            {
                _params.Add("helpsid", _helpSid);
                _helpSid = -1;
            }

            if (unitState == UnitState.WaitToCollect) { return; }

            WindowManager.instance.AddWindowToQueue<FeederWindow>(WindowPriority.Normal, _params);
            

        }

        // The branch above handles every other state, so at most one of the two windows is queued.
        if (unitState == UnitState.Product)
        {
            Hashtable table = new Hashtable();
            int startTime;
            int finishTime;
            // The timer's start and finish times let the speed-up window show progress.
            unittimer.GetTimerStatus(out startTime, out finishTime);

            table.Add("startTime", startTime);
            table.Add("finishTime", finishTime);
            WindowManager.instance.AddWindowToQueue<SpeedWindow>(WindowPriority.Low, table);
        }
    }
    public override int GetTimeToCraft()
    {       
        // Every recipe uses the same table-wide craft time.
        return ScriptableObjectManager.Instance.GetData<TableData>()._time; 
    }


    private void CreateFish(string octosid, Vector2 position)
    {
        Fish = Instantiate(FishPrefabs[0]);
        Fish.transform.parent = this.transform.parent;
        Fish.transform.localPosition = new Vector3(10f, 5f, 0f);
        // The clip index comes from the recipe looked up by craftformula, so craftformula must
        // still be set here.
        AnimationClipPlayable playableClip = AnimationClipPlayable.Create(FishClips[DataUtility.tableData.GetRecepteByCraft(unitData.craftformula).index]);
        Fish.GetComponent<Animator>().Play(playableClip);
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

        // iTween calls Fish_arrive by name on this object once the fish reaches one unit above the
        // feeder.
        iTween.MoveTo(Fish, iTween.Hash("position", this.transform.position + (new Vector3(0f, 1f, 0f)), "speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "Fish_arrive", "oncompletetarget", this.gameObject));

    }

    private void CreatePest(Vector2 position)
    {
        Pest = Instantiate(FishPrefabs[1]);
        Pest.transform.parent = this.transform.parent;
        Pest.transform.localPosition = new Vector3(10f, 5f, 0f);
        // Clip 6 is shared with the pest's exit in Pest_Remove; Pest_arrive switches to clip 7.
        AnimationClipPlayable playableClip = AnimationClipPlayable.Create(FishClips[6]); 
        Pest.GetComponent<Animator>().Play(playableClip);
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

        iTween.MoveTo(Pest, iTween.Hash("position", this.transform.position + (new Vector3(0f, 1f, 0f)), "speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "Pest_arrive", "oncompletetarget", this.gameObject));
    }



    /// <summary>
    /// Swaps the sample to the product sprite and sets NeedCollect so the next click collects; the
    /// fish leaves after a 2 second delay and is destroyed on arrival.
    /// </summary>
    private void Fish_arrive()
    {
        sample.ChangeSprite(unitData.craftformula.ToString());
        sample.EnableParticle();
        unitState = UnitState.NeedCollect;
        iTween.MoveTo(Fish, iTween.Hash("position", this.transform.position + new Vector3(-8f, -5f, 0f), "speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "Fish_Delete", "oncompletetarget", gameObject, "delay", 2f));
    }


    private void Pest_arrive()
    {
        AnimationClipPlayable playableClip = AnimationClipPlayable.Create(FishClips[7]);
        Pest.GetComponent<Animator>().Play(playableClip);
     

    }

    private void Pest_Remove()
    {
        // Reports the pest action to quests, then generates, animates and stores the treasure
        // reward before unblocking.
        QuestManager.instance.CheckAction("table", "pest", sid, 0.0f, 1);
        Dictionary<int, int> dictionary = new Dictionary<int, int>(Treasures.instance.Generate("fishprick", false, Treasures.TreasureType.SIMPLE));
        Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(dictionary, transform.position, true, 1f));
        Stock.instance.AddAll(dictionary);

        blocked = false;
        // Restoring capacity here allows the next run of productions before another pest appears.
        capacity = ScriptableObjectManager.Instance.GetData<TableData>()._pest;
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

        AnimationClipPlayable playableClip = AnimationClipPlayable.Create(FishClips[6]);
        Pest.GetComponent<Animator>().Play(playableClip);
        iTween.MoveTo(Pest, iTween.Hash("position", this.transform.position + new Vector3(-8f, -5f, 0f), "speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "Pest_Delete", "oncompletetarget", gameObject));
    }

    private void Fish_Delete()
    {
        Destroy(Fish);
    }
    private void Pest_Delete()
    {
        Destroy(Pest);
    }




    void CreateSample(int _sid)
    {
        // The sample is parented to this unit at world origin and then positioned by SetPos.
        GameObject _map = Instantiate(PrefabsManager.instance.materialSample, Vector3.zero, Quaternion.identity, transform);

        _map.name = "Sample";

        sample = _map.GetComponent<MaterialSample>();
        if (sample != null)
        {
            sample.sid = _sid;
            sample.count = 1;
            sample.Initialization(this, unitData.craftformula.ToString(),1234);
            sample.SetPos(gameObject);
            // Until Fish_arrive swaps it, the sample shows the recipe's eatsid sprite.
            sample.ChangeSprite(DataUtility.tableData.GetRecepteByCraft(_sid).eatsid.ToString());
        }



    }

    private void FindSachok()
    {
        SimpleWindow.CloseSimpleEvent -= FindSachok;
        Helper.ItemDoubleHelp(575);
    }

    public override void Clicked()
    {
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            GuestClicked();
            return;
        }


        // The pest branch falls through: if the unit is also NeedCollect, the same click removes
        // the pest and then collects, since blocked is now false.
        if (blocked && Stock.instance.CheckMaterial(MaterialForPest,1))
        {
            StatData statData = new StatData
            {
                StatType = StatisticType.Object,
                Controller = type,
                Action = "pest",
                Sid = MaterialForPest.ToString()
            };
            Stock.instance.Take(MaterialForPest, 1, statData);
            Pest_Remove();
        }
        if (unitState == UnitState.WaitToCollect) { return; }
        // A blocked unit in NeedCollect falls to base.Clicked instead of collecting.
        if (unitState == UnitState.NeedCollect && !blocked) { Collect(false); return; }
        base.Clicked();
    }

    public override void Collect(bool isConstruct)
    {
        // Resets the state and craftformula so the unit can start a new recipe; isConstruct is not
        // used.
        unitState = UnitState.None;
        Stock.instance.Add(unitData.craftformula, 1);
        sample.Take();
        unitData.craftformula = 0;

    }

}
