/*
 * Runs one farm animal through a feed, produce and collect cycle. Start turns the animal's storage
 * data into a feed-cost dictionary (_need) and an output dictionary (outmaterials). Feeding by
 * double click, the hand tool or Action("Feed") takes the feed from Stock and starts a UnitTimer.
 * Through EventDrivenCore.IProduct the timer moves unitState to Product and then to NeedCollect.
 * Collect pays out the outputs and lowers capacity; when capacity reaches zero the animal is
 * removed and gives a treasure. A FeedSample bubble created by MarkNeedFeed sits above the sprite
 * and shows the current stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

public class Animal : Unit, IHandCaller, EventDrivenCore.IProduct, IHandCallerV2
{
    private int _materialProduct;
    private FeedSample _activeFeedSample;
    private int _productSid;
    private int _sid;

    private Walk _walk;

    public int takeSid
    {
        get { return _materialProduct; }
    }

    [SerializeField]
    private StorageList.AnimalData animaldata;

    private bool _waitDoubleClick;
    private ITimer unittimer;
    private Dictionary<int, int> _need;
    private Dictionary<int, int> outmaterials;

    public override void Start()
    {
        base.Start();
        // sid is held as a string by the base unit; int.Parse throws if it is not numeric.
        _sid = int.Parse(sid);
        _walk = GetComponent<Walk>();

        // The Walk component wanders around this point, so the animal stays near the grid cell it
        // was placed on.
        _walk.walkCenter = replace.positionInGrid;

        animaldata = StorageManager.storagelist.AnimalBySid(_sid);

        _need = new Dictionary<int, int>();

        // animalfoodsid and animalfoodcount are index-aligned parallel lists; Dictionary.Add
        // throws if a food sid appears twice.
        for (int i = 0; i < animaldata.animalfoodsid.Count; i++)
        {
            _need.Add(animaldata.animalfoodsid[i], animaldata.animalfoodcount[i]);
        }

        outmaterials = new Dictionary<int, int>();

        for (int i = 0; i < animaldata.outsid.Count; i++)
        {
            outmaterials.Add(animaldata.outsid[i], animaldata.outcount[i]);
        }

        type = StorageManager.GetSidType(_sid);

        // Only this first food sid is accepted by TakeHand, and its sprite is the one drawn in the
        // feed bubble; an empty food list throws here.
        _materialProduct = animaldata.animalfoodsid[0];

        // Animals loaded from a save wait until every unit has loaded before starting their timer,
        // and in a friend's world they never subscribe. Animals just placed from the shop instead
        // take their capacity from storage data.
        if (!replace.fromShop)
        {
            if (!WorldManager.instance.IsFriendWorld)
                UnitsManager.instance.InvokedOnAllUnitsLoad += StartWorkOnAllUnitsLoad;
        }
        else
        {
            capacity = StorageManager.GetSid(_sid).capacity;
        }

        // Keeps the last output that is not a currency, so _productSid stays 0 if every output is
        // a currency. The loop is bounded by outcount but indexes outsid, so both lists need the
        // same length.
        for (int i = 0; i < animaldata.outcount.Count; i++)
        {
            if (!Stock.IsCurrency(animaldata.outsid[i]))
            {
                _productSid = animaldata.outsid[i];
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (unittimer != null)
        {
            unittimer.OnDestroy();
        }
    }

    /// <summary>
    /// Production time comes straight from the animal's storage data.
    /// </summary>
    public override int GetTimeToCraft()
    {
        return animaldata.duration;
    }
    
    /// <summary>
    /// Runs once, on the all-units-loaded event, and unsubscribes itself at the end. OnLoad
    /// restores the timer, and the bubble is shown unless the animal already waits for collection;
    /// a nonzero unitData.crafted hides the material icon in the bubble.
    /// </summary>
    private void StartWorkOnAllUnitsLoad()
    {
        if (unittimer == null)
        {
            unittimer = new UnitTimer(this);
        }

        unittimer.OnLoad();

        if (GetUnitState() != UnitState.NeedCollect)
        {
            MarkNeedFeed((unitData.crafted == 0) ? false : true);
        }

        UnitsManager.instance.InvokedOnAllUnitsLoad -= StartWorkOnAllUnitsLoad;
    }

    public override void OnHelp(object param)
    {
        // Pans the camera over 2 seconds to the animal's x and to 2 units below its parent's y,
        // then handles the click.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", transform.position.x, "y", (transform.parent.transform.position.y - 2), "time", 2f));
        Clicked();
    }

    /// <summary>
    /// A hand with sid 0 gathers only while the animal waits for collection. The matching food sid
    /// feeds only in the None or Initializing state; every other combination is ignored.
    /// </summary>
    public void TakeHand(int inSid)
    {
        if (inSid == 0 && unitState == UnitState.NeedCollect)
        {
            Action("Gather");
            return;
        }

        if (_materialProduct == inSid)
        {
            if (unitState == UnitState.None || unitState == UnitState.Initializing)
            {
                Action("Feed");
            }
        }
    }

    public override void Clicked()
    {
        if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD) {
            GuestClicked();
            return;
        }

        // While producing, a click goes to the base unit; in any other state it opens the window.
        if (unitState == UnitState.Product)
        {
            base.Clicked();
        }
        else
        {
            OpenWindow();
        }
    }

    /// <summary>
    /// A producing animal opens the speed-up window with its timer, output sid and remaining
    /// capacity. Otherwise the first click shows the hand and opens a 0.2 s window, and a second
    /// click inside it counts as a double click.
    /// </summary>
    public override void OpenWindow()
    {
        if (unitState == UnitState.Product)
        {
            Hashtable contentParams = new Hashtable();
            contentParams.Add("unit", this);
            contentParams.Add("timer", unittimer);
            contentParams.Add("outsid", _productSid);
            contentParams.Add("capacity", capacity);
            WindowManager.instance.AddWindowToQueue<SpeedWindow>(WindowPriority.Low, contentParams);
            return;
        }

        if(replace != null && !replace.isBlocked) {
            if(_waitDoubleClick) {
                DoubleClick();
            }
            else {
                StartCoroutine("WaitToClick");
                Hand.instance.CreateHand(this, string.Empty);
            }
        }
    }

    /// <summary>
    /// The feed check runs in every state, so a double-click gather also needs the feed in stock.
    /// Stopping the named coroutine and clearing the flag stops a third click from counting as
    /// another double click.
    /// </summary>
    private void DoubleClick()
    {
        if (!CheckEnough())
        {
            OpenPurchaseWindow();
        }
        else
        {
            Hand.instance.HideHand();
            string neededAction = unitState.Equals(UnitState.NeedCollect) ? "Gather" : "Feed";
            Action(neededAction);
            StopCoroutine("WaitToClick");
            _waitDoubleClick = false;
        }
    }

    private bool CheckEnough()
    {
        return (Stock.instance.CheckMaterial(_need, false));
    }

    /// <summary>
    /// Started by name so that DoubleClick can stop it with StopCoroutine("WaitToClick").
    /// </summary>
    private IEnumerator WaitToClick()
    {
        _waitDoubleClick = true;
        float waitTime = 0.2f;
        yield return new WaitForSeconds(waitTime);
        _waitDoubleClick = false;
    }

    /// <summary>
    /// Ignored while producing. While waiting for collection, "Feed" is ignored; any other string
    /// collects the bubble, but only "Gather" pays out. In other states the feed is taken from
    /// stock and the timer starts, or the purchase window opens if feed is short.
    /// </summary>
    public override void Action(string paramsString)
    {
        if (unitState == UnitState.Product)
            return;
        if (this.unitState == UnitState.NeedCollect)
        {
            if(paramsString == "Feed") {
                return;
            }

            iTween.PunchScale(gameObject, iTween.Hash("y", -0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
            _activeFeedSample.Collect();
            if (paramsString == "Gather")
            {
                Collect(false);
            }
        }
        else
        {
            Stock player = Stock.instance;

            if (CheckEnough())
            {
                player.TakeAll(_need, null, false);

                ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform);

                // A separate dictionary with the same content as _need, used only for the
                // falling-item effect.
                Dictionary<int, int> needItems = new Dictionary<int, int>();
                for (int i = 0; i < animaldata.animalfoodsid.Count; i++)
                {
                    needItems.Add(animaldata.animalfoodsid[i], animaldata.animalfoodcount[i]);
                }
                Treasures.instance.GenerateFallingObjects(needItems, gameObject);

                if (unittimer == null)
                {
                    unittimer = new UnitTimer(this);
                }
                unittimer.StartTimer(-1);

                QuestManager.instance.CheckAction(this.type, "feed", sid, 0.5f, 1);
            }
            else
            {
                OpenPurchaseWindow();
            }
        }
    }

    public override void AfterPurchase()
    {
        MarkNeedFeed(false);
    }

    /// <summary>
    /// Every 10 to 15 seconds the animal tries to walk unless it came from the shop or walking was
    /// stopped. It then starts itself again, so the loop runs until the object's coroutines end.
    /// </summary>
    public IEnumerator StartWalk()
    {
        float rndTime = UnityEngine.Random.Range(10f, 15f);
        yield return new WaitForSeconds(rndTime);
        if(!replace.fromShop && !_walk.walkStoped) {
            _walk.StartWalk();
        }
        StartCoroutine(StartWalk());
    }

    public override void StartWork(int upgrade, int crafted, string fId)
    {
        base.StartWork(upgrade, crafted, fId);
        UnityEngine.Debug.LogError("ERROR - StartWork");
    }

    private void StopWalk()
    {
        if (_walk != null)
        {
            _walk.StopWalk();
        }
    }

    protected override void Product()
    {
        UnityEngine.Debug.LogError("ERROR -product");
    }

    /// <summary>
    /// Example: with capacity 1 a collect drops it to 0, so the collider is disabled, a treasure is
    /// rolled and added to stock, the unit is removed from the world, and its parent object is
    /// destroyed after 2 seconds. With capacity 3 it drops to 2, the feed bubble returns and the
    /// unit is saved.
    /// </summary>
    public override void Collect(bool isConstruct)
    {
        _activeFeedSample = null;
        QuestManager.instance.CheckAction(this.type, "storage", sid, 0.5f, 1);
        AchivementManager.instance.CheckAction(this.type, "storage", int.Parse(this.sid));
        unitData.craftformula = 0;
        crafted = 0;
        capacity--;
        
        for (int i = 0; i < animaldata.outsid.Count; i++)
        { 
            QuestManager.instance.CheckAction(this.type, "storage", animaldata.outsid[i].ToString(), 0.5f, animaldata.outcount[i]);
        }

        Stock.instance.AddAll(outmaterials);
        Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(outmaterials, transform.position + new Vector3(0, 1, 0), true, 1f));
        // Reset before the capacity check so a surviving animal can be fed again at once.
        unitState = UnitState.None;

        if (capacity <= 0)
        {
            GetComponent<Collider>().enabled = false;
            Dictionary<int, int> needItems = new Dictionary<int, int>(Treasures.instance.Generate(animaldata.treasure));
        
            Stock.instance.AddAll(needItems);
            Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(needItems, transform.position + new Vector3(0, 1, 0), true, 1f));

            WorldManager.instance.DestroyUnit(replace);

            Destroy(transform.parent.gameObject, 2f);
        }
        else
        {
            MarkNeedFeed(false);
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
        }
    }

    /// <summary>
    /// Needs the timer that loading or feeding created.
    /// </summary>
    public override void FinishWork()
    {
        unittimer.FinishWork();
    }

    /// <summary>
    /// Builds the bubble only once and reuses it while _activeFeedSample is set; Collect clears it.
    /// It sits at 90% of the sprite's pixel height scaled by 0.01, so a 200 px sprite puts it 1.8
    /// units up.
    /// </summary>
    private void MarkNeedFeed(bool product)
    {
        if (_activeFeedSample == null)
        {
            GameObject feedSample = Instantiate(PrefabsManager.instance.feedSample, Vector3.zero, Quaternion.identity);
            _activeFeedSample = feedSample.GetComponent<FeedSample>();
            _activeFeedSample.tag = "Cloud";
            _activeFeedSample.background.GetComponent<SpriteRenderer>().sprite = _activeFeedSample.stage[3];

            feedSample.transform.parent = transform;
            SpriteRenderer bodyAnimal = GetComponent<SpriteRenderer>();

            float objHeight = bodyAnimal.sprite.rect.height * 0.01f * 0.9f;
            feedSample.transform.localPosition = new Vector3(0, objHeight, 0);
            Vector3 correctScale = feedSample.transform.localScale;
            // Multiplying by the parent's x-scale sign cancels the parent's mirroring, so a
            // flipped animal does not flip its bubble.
            correctScale.x = Mathf.Abs(correctScale.x) * Mathf.Sign(transform.localScale.x);
            feedSample.transform.localScale = correctScale;
            feedSample.transform.localEulerAngles = Vector3.zero;

            feedSample.GetComponent<FeedSample>().sid = _productSid;
            feedSample.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(_materialProduct.ToString());

            SpriteRenderer[] spriteRenderers = feedSample.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            {
                if (Cloud.CheckCloud(spriteRenderer))
                {
                    continue;
                }
                spriteRenderer.sortingLayerName = bodyAnimal.sortingLayerName;
                // Non-cloud renderers move to the animal's sorting layer and draw above it while
                // keeping their own order. Example: body order 10 and child order 1 give 13.
                spriteRenderer.sortingOrder = bodyAnimal.sortingOrder + spriteRenderer.sortingOrder + 2;

            }

            _activeFeedSample.SetPos(gameObject);
        }

        // true hides the material icon for the production and loaded-crafted cases.
        if (product)
            _activeFeedSample.ShowHideMaterial(false);
    }

    /// <summary>
    /// Opens a purchase window for only the first missing food, in dictionary order.
    /// </summary>
    private void OpenPurchaseWindow()
    {
        foreach (KeyValuePair<int, int> needItem in _need)
        {
            if (!Stock.instance.CheckMaterial(needItem.Key, needItem.Value))
            {
                WindowManager.instance.helper.OpenPurchaseWindow(needItem.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Called when the timer starts production. Walking resumes, clicks are blocked, and the bubble
    /// hides its material icon before the trigger is pushed.
    /// </summary>
    void EventDrivenCore.IProduct.StartProduct()
    {
        _walk.walkStoped = false;
        StartCoroutine(StartWalk());
        unitState = UnitState.Product;
        cantClick = true;
        ParticleManager.instance.GenerateParticle(ParticleType.Shining, transform, Vector3.zero, -5);
        MarkNeedFeed(true);

        Push(EventDrivenCore.PushTriggers.StartProduct);
    }

    /// <summary>
    /// Called when production ends, with or without speed-up. The animal stops, the bubble switches
    /// to the product sid, and the unit is saved in the NeedCollect state before the trigger is
    /// pushed.
    /// </summary>
    void EventDrivenCore.IProduct.FinishProduct(bool wasAccelerated)
    {
        StopWalk();
        GetComponentInChildren<FeedSample>().Initialization(_productSid);
        _activeFeedSample.CompleteProduct();
        unitState = UnitState.NeedCollect;

        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);

        Push(EventDrivenCore.PushTriggers.FinishProduct);
        _activeFeedSample.CompleteProduct();
    }

    /// <summary>
    /// Returns the feed cost built from storage data, whatever sidmaterial is; outsid is always 0.
    /// </summary>
    public Dictionary<int, int> GetPrice(int sidmaterial, out int outsid)
    {
        outsid = 0;

        StorageList.AnimalData animaldata = StorageManager.storagelist.AnimalBySid(int.Parse(sid));

        Dictionary<int, int> needItems = new Dictionary<int, int>();
        for (int i = 0; i < animaldata.animalfoodsid.Count; i++)
        {
            needItems.Add(animaldata.animalfoodsid[i], animaldata.animalfoodcount[i]);
        }

        return needItems;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public int GetSid()
    {
        return int.Parse(sid);

    }

    public UnitState GetUnitState()
    {
        return unitState;
    }
}
