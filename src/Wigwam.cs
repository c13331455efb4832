/*
 * Manages a building that holds one techno unit, spawned next to it and tracked in
 * unitData.craftformula. A positive formula is the techno's sid, 0 or -1 mean the wigwam's default
 * output, and values below -1 are a busy techno stored as a negated sid. Init and AfterPurchase
 * spawn the techno through CreateTechnofromWigwam. OpenWindow picks a hire, retrain or busy window
 * from the techno's sid. ClearProffestion removes a techno and uses up one capacity, deleting the
 * wigwam when none is left.
 */
using System;
using System.Collections;
using Assets.scripts.City;
using CustomLogger;
using EventDrivenCore;
using UnityEngine;

public class Wigwam : Unit{
    
    #region overrides

    /// <summary>
    /// Recipe keys from the wigwam's storage entry. Their crafting outputs are the skilled technos
    /// this wigwam accepts.
    /// </summary>
    [SerializeField]private int[] CraftindKeys;
    [SerializeField] protected Techno ThisTechno;
    /// <summary>
    /// Current status. SetTechnoStatus moves the techno on or off the map only when the status
    /// changes.
    /// </summary>
    [SerializeField] private TechnoStatus technostatus;
    /// <summary>
    /// Id parsed in OnHelp, passed once to the next hire window and then reset.
    /// </summary>
    private int helpsid;
    /// <summary>
    /// Sid cached by OpenWindow. GetDeleteWindow uses it after the techno is gone.
    /// </summary>
    private string thisTechnoSid;

    public enum TechnoStatus
    {
        Simple,
        Skilled,
        Busy,
        Error
    }

    public void AddTechnoToWigwam(Techno techno)
    {
        // An existing techno is destroyed before being replaced.
        if (ThisTechno != null)
        {
            DebugLogger.Log(this,"Wigwam already have Techno! delete techno",LogColor.CornflowerBlue);
            DeleteTechno();
        }
        ThisTechno = techno;
    }

    public string GetChildTechnoSid()
    {
        if (ThisTechno == null)
        {
            Debug.LogError("Нет техно");
        }
        return ThisTechno.sid;
    }

    public static Vector2 FindEmptyGrid(Vector2 startposition,Island island)
    {
        var result = startposition;
        // Scans a 30 by 30 block from the start, x outer and y inner, and returns the first free
        // 1x1 cell. If none is free, it returns the last cell tried, start plus (29, 29).
        for (int x = 0; x < 30; x++)
        {
            for (int y = 0; y < 30; y++)
            {
                result = startposition + new Vector2(x, y);
                if (island.checkPlace(result, new Vector2(1f, 1f)))
                {
                    return result;
                }
            }
        }
        return result;
    }

    protected virtual void WriteFormulaID(int octosid)
    {
        // Saved immediately through WorldManager.
        unitData.craftformula = octosid;
        WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

    private bool IsTechnoSkilled(int _technoSid)
    {
        bool res = false;
        for (int i = 0; i < CraftindKeys.Length; i++)
        {
            // Absolute values let a busy techno's negated sid match too. The result is true when
            // any recipe output matches.
            if (DataUtility.craftingdata.GetCrafting(CraftindKeys[i]).outsid == Mathf.Abs(_technoSid))
            {
                res = true;
            }
        }
        return res;
    }

    public void CreateTechno(int octosid)
    {
        bool helIsState = false;
        helIsState = IsTechnoSkilled(octosid);
        // The sid is accepted only if its absolute value is the default output or a recipe output;
        // otherwise ArgumentNullException is thrown.
        if (Mathf.Abs(octosid) != StorageManager.storagelist.GetWigwam(int.Parse(sid)).outs && helIsState==false)
        {
            throw new ArgumentNullException("Обучение неправильного техно " + octosid + " в вигваме" + sid+" /// "+ helIsState);
        }
        // The spawn is asynchronous; everything in the callback runs once the prefab has been
        // instantiated.
        StartCoroutine(DuplicateController.instance.InstantiateGOCorutine(Mathf.Abs(octosid).ToString(), (OctoGO) =>
        {
            var tmp = OctoGO.GetComponentInChildren<Replace>();
            tmp.unitIsland = replace.unitIsland;
            // The techno goes on the first free cell from the corner past the wigwam's size.
            tmp.positionInGrid = FindEmptyGrid(replace.positionInGrid + GetSize(), replace.unitIsland);
            tmp.SetToPosition(tmp.positionInGrid, tmp.unitIsland);
            OctoGO.transform.parent = replace.unitIsland.transform;
            OctoGO.transform.localPosition = Island.ConvertToUnityDimention(tmp.positionInGrid);
            // Only positive sids add a unit to Stock, and only outside a friend's world. A busy
            // techno restored from a negative formula is not counted again.
            if (octosid > 0 &&WorldManager.instance.worldState!= WorldState.FRIEND_WORLD)
            {
                Stock.instance.Add(octosid, 1);
            }
            var techno = OctoGO.GetComponentInChildren<Techno>();
            techno.ParentWigwam = this;
            AddTechnoToWigwam(techno);
            // The formula is saved before the status is set. SetTechnoStatus(Busy) then rewrites
            // it negated.
            WriteFormulaID(octosid); // only save techno to origin world
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
            // A negative sid gives Busy, the default output gives Simple, and any other sid gives
            // Skilled.
            if (octosid < 0)
            {
                SetBusy();
            }else if (octosid == StorageManager.storagelist.GetWigwam(int.Parse(sid)).outs)
            {
                SetTechnoStatus(TechnoStatus.Simple);
            }
            else
            {
                SetTechnoStatus(TechnoStatus.Skilled);
            }
            return;
        }));
    }

    protected virtual void CreateTechnofromWigwam()
    {
        // The three conditions do not overlap, so each call spawns exactly once: 5 spawns sid 5, 0
        // or -1 spawns the default, and -7 restores a busy techno with sid 7.
        if (unitData.craftformula > 0)
        {
            CreateTechno(unitData.craftformula);
        }
        if (unitData.craftformula == 0 || unitData.craftformula == -1)
        {
            CreateTechno(StorageManager.storagelist.GetWigwam(int.Parse(sid)).outs);
        }
        if (unitData.craftformula < -1)
        {
            CreateTechno(unitData.craftformula);
        }
    }

    public virtual void Init()
    {
        CraftindKeys = StorageManager.storagelist.GetWigwam(int.Parse(sid)).receptlist;
        TechnoManager.instance.AddWigwam(this);
        // Spawning is skipped when replace.GetIsUp() returns true.
        if (!replace.GetIsUp())
        {
            CreateTechnofromWigwam();
        }
    }
    public override void Start()
    {
        base.Start();
        Init();
    }

    public override void AfterPurchase()
    {
        // Capacity comes from the storage entry and is used up by ClearProffestion.
        capacity = StorageManager.GetSid(int.Parse(sid)).capacity;
        CreateTechnofromWigwam();
    }

    private void HireTechnoWindow()
    {
        var ht = new Hashtable();
        ht.Add("wigwam", this);
        // Needs at least three recipe keys; only the first three are shown.
        ht.Add("Crafting", new[] { CraftindKeys[0], CraftindKeys[1], CraftindKeys[2] });
        // helpsid is passed to one window only.
        if (helpsid > 0) ht.Add("helpsid", helpsid.ToString());
        helpsid = 0;
        WindowManager.instance.AddWindowToQueue<WigwamInfoWindow>(WindowPriority.Low, ht);
    }

    private void CreateSecondWindow()
    {
        Hashtable _ht = new Hashtable();
        _ht.Add("wigwam", this);
        _ht.Add("title", string.Empty);
        _ht.Add("message", Locale.__e(Lang.localeDictionary["flash:1475076426830"],
                    new[] { StorageManager.GetSidTitle(int.Parse(ThisTechno.sid)) }));
        _ht.Add("MessageSprite", "BigSprites/Deep/Profession/Octopus_8");
        _ht.Add("NeedDialogButton", "true");
        // Confirming removes one of the techno's sid from Stock and clears its profession.
        SimpleWindow.ConfirmAction = () =>
        {
            Stock.instance.RemoveFromStock(int.Parse(GetChildTechnoSid()), 1);
            ClearProffestion();
        };
        WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Low, _ht);
    }
    private void TechnoBusyWindow()
    {
        Hashtable _ht = new Hashtable();
        _ht.Add("wigwam", this);
        _ht.Add("title", string.Empty);
        _ht.Add("message", Locale.__e(Lang.localeDictionary["flash:1382952380125"],
                    new[] { StorageManager.GetSidTitle(int.Parse(ThisTechno.sid)) }));
        _ht.Add("MessageSprite", "BigSprites/Deep/Profession/Octopus_8");

        WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Low, _ht);
    }
    #endregion

    public void ClearProffestion()
    {
        DeleteTechno();
        // Capacity 2 drops to 1, the wigwam is saved, and a default techno is spawned, because
        // DeleteTechno reset the formula to 0. Capacity 1 drops to 0 and the wigwam is deleted.
        capacity --;
        if (capacity<=0)
        {
            DeleteUnit();
        }
        else
        {
            WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
            CreateTechnofromWigwam();
        }
        
    }
    public override void OpenWindow()
    {
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            return;
        }
        if (RaycastThrow.Instance.pickedUnit!= gameObject)
        {
            RaycastThrow.Instance.pickedUnit = gameObject;
        }

        if (ThisTechno)
        {
            thisTechnoSid = ThisTechno.sid;
            string _sid = ThisTechno.sid;
            // A busy techno shows the busy window before any other check.
            if (IsBusy())
            {
                TechnoBusyWindow();
                return;
            }
            // A default octo or squid opens the hire window. A known profession asks to retrain.
            // Any other sid is logged and the techno is respawned from the formula.
            if (_sid == Stock.OCTO.ToString() || _sid == Stock.SQUID.ToString())
            {
                HireTechnoWindow();
            }
            else
            {
                Debug.Log("No simple octo/squid");
                if (_sid == Stock.OCTOCOOK.ToString() || _sid == Stock.OCTOHUNTER.ToString() ||
                    _sid == Stock.OCTOMINER.ToString() || _sid == Stock.SQUIDENGINEER.ToString() ||
                    _sid == Stock.SQUIDJEWELER.ToString() || _sid == Stock.SQUIDLABORANT.ToString())
                {
                    CreateSecondWindow();
                }
                else
                {
                    Debug.LogError("Techno error" + _sid);
                    CreateTechnofromWigwam();
                }
            }
        }
    }

    public override void OnHelp(object param)
    {
        iTween.MoveTo(Camera.main.gameObject,
            iTween.Hash("x", transform.position.x, "y", transform.parent.transform.position.y - 2, "time", 2f));
        Clicked();
        // A string param that parses as an int is kept in helpsid for the next hire window;
        // anything else is logged.
        if (!(param is string) || !int.TryParse(param as string, out helpsid))
        {
            Debug.LogError("HelpBuilding =  "+param);
        }
    }

    public void DeleteTechno()
    {
        // The formula is reset first, so a later CreateTechnofromWigwam spawns the default techno.
        unitData.craftformula = 0;
        if (ThisTechno!=null)
        {
            // The techno is removed from its grid place and as a unit before its GameObject is
            // destroyed.
            ThisTechno.replace.DeleteUnit(true);
            ThisTechno.DeleteUnit();
            Destroy(ThisTechno.gameObject);
        }
        ThisTechno = null;
    }


    protected void DeleteWigwam()
    {
        DeleteTechno();
        GetDeleteWindow();
        TechnoManager.instance.DeleteWigwam(this);
        replace.DeleteUnit(true);
    }

    protected virtual void GetDeleteWindow()
    {
        // The notice appears only when no capacity is left. Squid variants get the squid text, and
        // all others get the default text.
        if (capacity <= 0)
        {
            Hashtable ht = new Hashtable();
            if (thisTechnoSid == Stock.SQUID.ToString() || thisTechnoSid == Stock.SQUIDENGINEER.ToString() ||
                thisTechnoSid == Stock.SQUIDJEWELER.ToString() || thisTechnoSid == Stock.SQUIDLABORANT.ToString())
            {
                ht.Add("title", Lang.localeDictionary["storage:60:title"]);
                ht.Add("message", Lang.localeDictionary["flash:1505126130955"]);
            }
            else
            {
                ht.Add("title",Lang.localeDictionary["storage:8:title"]);
                ht.Add("message",Lang.localeDictionary["flash:1504173365479"]);
            }
            ht.Add("MessageSprite", "BigSprites/Deep/Profession/techno_8");
            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Low, ht);
        }
    }

    public override void DeleteUnit()
    {
        // Base deletion runs first, then the techno, the notice, TechnoManager registration and
        // the grid entry are removed.
        base.DeleteUnit();
        DeleteWigwam();
    }

    public void SetBusy()
    {
        SetTechnoStatus(TechnoStatus.Busy);
    }
    public bool IsBusy()
    {
        return technostatus == TechnoStatus.Busy;
    }

    private void SetTechnoStatus(TechnoStatus newstatus)
    {
        if (newstatus != technostatus)
        {
            // Busy negates the saved formula, so a reload restores a busy techno, and sends the
            // techno off the map. Any other status brings it back at the wigwam's grid position.
            if (newstatus == TechnoStatus.Busy)
            {
                WriteFormulaID(-Mathf.Abs(unitData.craftformula));
                ThisTechno.SendOffMap();
            }
            else
            {
                ThisTechno.ReturnToMap(replace.positionInGrid);
            }
        }
        technostatus = newstatus;
    }

    public override bool UseForHelp(int helpsid, HelpParam Questshelpparam = null)
    {
        // Simple and Skilled technos can help; Busy and Error cannot. The helpsid argument is not
        // read.
        if (technostatus == TechnoStatus.Simple)
        {
            return true;
        }
        if (technostatus == TechnoStatus.Skilled)
        {
            Debug.Log("Мы ищем "+ helpsid +"  хотят в вигваме уже есть продвинутый техно");
            return true;
        }
        return false;
    }
}
