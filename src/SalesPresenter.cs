/*
 * Keeps a scroll grid of sale rows in step with a dictionary of active sales, and shows a separate
 * bank bonus item with a countdown. UpdateSalesScroll destroys rows whose key is no longer
 * present, creates rows for new keys and raises SaleItemAddEvent for each new row.
 * CheckBonuseLevels either places or refreshes the bank item and restarts the one-second
 * UpdateTimer coroutine, or removes the bank item. The remaining seconds are held in
 * leftTimeToEndBankAction, which RefreshTime recomputes from endTime whenever the server time
 * syncs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SalesPresenter : MonoBehaviour
{
    [SerializeField]
    private GameObject scrollItemPrefab;
    [SerializeField]
    private GameObject bankItemPrefab;
    public GameObject bankBonusMark;
    public GameObject salesGrid;
    public ScrollRect scroll;

    public event EventHandler<SaleEventArg> SaleItemAddEvent;

    public List<SaleScrollItem> SaleScrollItems = new List<SaleScrollItem>();

    private int endTime;
    /// <summary>
    /// Seconds left; for example, endTime 1000 and a server time of 940 give 60. UpdateTimer counts
    /// it down and RefreshTime resets it.
    /// </summary>
    private int leftTimeToEndBankAction;

    private void Start()
    {
        // This subscribes to a static event, so OnDestroy must remove it to stop calls into a
        // destroyed presenter.
        UnixTime.OnServerTimeSync += RefreshTime;
    }

    public void UpdateSalesScroll(Dictionary<string, SalesItem> sales)
    {
        CustomLogger.DebugLogger.Log(this, "Update Sales to show = " + sales.Count+" now show "+SaleScrollItems.Count, CustomLogger.LogColor.none);
        // Existing rows are keyed as sid_actType so they can be compared with the keys of sales.
        Dictionary<string, GameObject> barCurrentIteme = new Dictionary<string, GameObject>();
        if (SaleScrollItems.Count > 0)
        {
            foreach (var item in SaleScrollItems)
            {
                try
                {
                    // Dictionary.Add throws on a duplicate key. The catch logs the row, and only
                    // the first row with that key stays in the map.
                    barCurrentIteme.Add(item.sid + "_"+item.actType, item.gameObject);
                }
                catch
                {
                    print(string.Format("sid: {0}; actType: {1}; go:{2}", item.sid,item.actType,item.gameObject!=null?"+":"-"));
                }
            }
        }

        foreach (var item in barCurrentIteme)
        {
            if (!sales.ContainsKey(item.Key))
            {
                Debug.Log("Destroy sales = "+item.Key);
                foreach (var key in SaleScrollItems)
                {
                    if (key.gameObject == item.Value)
                    {
                        // Breaking right after Remove ends the enumeration before the changed list
                        // is advanced again, which would throw.
                        SaleScrollItems.Remove(key);
                        break;
                    }
                }
                Destroy(item.Value.gameObject);
            }
        }

        foreach (KeyValuePair<string, SalesItem> salesItem in sales)
        {
            // Only keys not already shown get a new row, so repeating a call with the same sales
            // adds no extra rows.
            if (!barCurrentIteme.ContainsKey(salesItem.Key))
            {
                GameObject scrollItemobj = Instantiate(scrollItemPrefab, salesGrid.gameObject.transform);
                scrollItemobj.transform.localScale = Vector2.one;
                SaleScrollItem scrollItem = scrollItemobj.GetComponent<SaleScrollItem>();
                SaleScrollItems.Add(scrollItem);
                scrollItem.Initialize(salesItem.Value.sid, salesItem.Value.type);
                EventHandler<SaleEventArg> handler = SaleItemAddEvent;
                if (handler != null)
                    handler(this, new SaleEventArg() { sid = salesItem.Value.sid, Item = scrollItemobj });
            }
        }
    }

    public void DeleteSaleScrollItem(SaleScrollItem item)
    {
        if (item == null)
            return;
        SaleScrollItems.Remove(item);
        // DestroyImmediate removes the object before SalesManager.UpdateOffers runs, unlike the
        // deferred Destroy used in the other delete paths.
        DestroyImmediate(item.gameObject);
        SalesManager.Instance.UpdateOffers();
    }

    public void DeleteSaleBankItem(SaleBankItem item)
    {
        if (item == null)
            return;
        Destroy(item.gameObject);
    }

    public void CheckBonuseLevels()
    {
        if (SalesManager.Instance.IsMoneyEnabled())
        {
            endTime = SalesManager.Instance.GetEndTimeOfMoney();
            // RefreshTime must run before AddBankActionInScroll, which hands
            // leftTimeToEndBankAction to the bank item.
            RefreshTime();
            AddBankActionInScroll();
            // The string form of StopCoroutine stops a timer started earlier by name, so only one
            // countdown runs.
            StopCoroutine("UpdateTimer");
            StartCoroutine("UpdateTimer");
        }
        else
        {
            DeleteSaleBankItem(salesGrid.gameObject.GetComponentInChildren<SaleBankItem>());
        }
    }

    private void AddBankActionInScroll()
    {
        // No bank item is added or updated while visiting a friend's world or during the tutorial.
        if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD || WorldManager.instance.worldState == WorldState.TUTORIAL)
        {
            return;
        }
        SaleBankItem saleBankItem = salesGrid.gameObject.GetComponentInChildren<SaleBankItem>();
        PaiLogger.AddLog("AddBankActionInScroll "+(saleBankItem == null).ToString());
        if (saleBankItem)
        {
            PaiLogger.AddLog("AddBankActionInScroll--tru ");
            saleBankItem.SetNewBankTime(leftTimeToEndBankAction);
        }
        else
        {
            PaiLogger.AddLog("AddBankActionInScroll--false "+ leftTimeToEndBankAction);
            GameObject item = Instantiate(bankItemPrefab, salesGrid.gameObject.transform);
            item.transform.localScale = Vector2.one;
            saleBankItem = item.GetComponent<SaleBankItem>();
            saleBankItem.timeForBank = leftTimeToEndBankAction;
        }
    }

    private void RefreshTime()
    {
        PaiLogger.AddLog("RefreshTime " + leftTimeToEndBankAction);
        leftTimeToEndBankAction = endTime - UnixTime.instance.GetNowTime();
    }

    private IEnumerator UpdateTimer()
    {
        while (leftTimeToEndBankAction > 0)
        {            
            // The value is decremented before each wait. If it is already zero or negative, the
            // loop is skipped and the bank item is removed at once.
            leftTimeToEndBankAction--;
            yield return new WaitForSeconds(1f);
        }
        DeleteSaleBankItem(salesGrid.gameObject.GetComponentInChildren<SaleBankItem>());
    }

    private void OnDestroy()
    {
        UnixTime.OnServerTimeSync -= RefreshTime;
    }
}
