/*
 * A cloud shown over a working unit. Create sets its icon to the first output of the given
 * material, read from the storage data, and sorts its sprites just above the unit. Clicks go to
 * the unit, a coroutine bobs the cloud at random intervals, and Take spawns the reward and
 * destroys the cloud.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorkCloud : Cloud
{
    private Unit unit;

    public void Create(Unit unit, string outMaterialSid)
    {
        this.unit = unit;     
        try
        {
        // Any exception here is logged; if the lookup throws, SetStartDepth is skipped.
        GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite (GameData.instance.jsonData["storage"][outMaterialSid]["outs"].Keys.FirstOrDefault());            
            SetStartDepth ();
        }
        catch(System.Exception e)
        {
            UnityEngine.Debug.LogError("WorkerCloud: " + e.Message);
        }
    }

    private void SetStartDepth()
    {
        string name = unit.gameObject.GetComponent<Replace>().oldSortingLayerName;
        int layer = unit.gameObject.GetComponent<SpriteRenderer>().sortingOrder;        
        SpriteRenderer[] mySprites = GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer mySpriteChild in mySprites)
        {
            if(!CheckCloud(mySpriteChild))
            {
                mySpriteChild.sortingLayerName = name;
                // Children that CheckCloud rejects take the unit's layer, offset by their own
                // order plus two; for example, unit order 10 and child order 1 give 13.
                mySpriteChild.sortingOrder = layer + mySpriteChild.sortingOrder + 2;                
            }
        }
    }
    
    public void Add(Dictionary<int, int> sidAndCount)
    {
    }
        
    public override IEnumerator PunchPosition()
    {
        float  randomTime = Random.Range(5f, 10f);
        yield return new WaitForSeconds(randomTime);
        iTween.PunchPosition(gameObject, iTween.Hash("y", 0.5f, "time", 2));        
        // Restarting by name repeats the bob until the coroutine is stopped or the object is
        // destroyed.
        StartCoroutine("PunchPosition");
    }

    public override void MouseUp()
    {
        unit.Clicked();        
    }
    
    public void Take(Dictionary<int, int> sidAndCount)
    {        
        // The coroutine runs on Treasures, so the reward spawn continues after this object is
        // destroyed.
        Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(sidAndCount, transform.position, true, 1f));
        Destroy(gameObject);
    }

    public void Finish()
    {
       
    }

    private void CompleteProduct()
    {
        
    }
    
    private void SetProgress(float progress)
    {
        
    }
    
    public void RefreshTime(int leftTime)
    {
    }
}
