/*
 * A horizontal quest panel that shows one item for each non-secret quest of one story and slides
 * in and out with a position tween. RefreshQuests rebuilds the items from a QuestsCharapter's
 * quest list, and Init reparents the panel under that story before refreshing. openpanel starts
 * the tween and marks the state Opening or Closing. FinishTweenPosition runs when the tween ends:
 * it settles the state to Open or Close, and on close it invokes OnFinished. QuestsCharapter uses
 * OnFinished to reopen the panel under another story after the close finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace Quests
{
public class QuestScroolViewContainer : MonoBehaviour
{

    public delegate void onFinished ();
    public enum panelstate  {Close, Opening, Open, Closing};
    public  QuestScroolViewContainer.onFinished OnFinished ;

    /// <summary>
    /// The state cycles Close, Opening, Open, Closing. Only FinishTweenPosition moves it out of
    /// Opening or Closing.
    /// </summary>
    [SerializeField] private panelstate currentstate ;

    [SerializeField] private TweenPositionUI tweenposition;

    [SerializeField] GameObject questScrollItemPrefab;
    [SerializeField] GameObject ContentObject;
    [SerializeField] List<GameObject> questsObjects;
    public bool needOpenPanel;

    /// <summary>
    /// Content width per item. For example, five visible quests make the content 500 wide.
    /// </summary>
    [SerializeField ] private float questScrollItemWidth = 100;
    public void RefreshQuests(QuestsCharapter update)
    {
        List<int> sortedQuests = new List<int>();
        foreach(int q in update.GetQuestsList())
        {
            // Secret quests are filtered out here, so they never get an item.
            if (QuestManager.instance.GetQuestData().GetQuest(q).questtype != QuestsData.Questtype.Secret)
            {
                sortedQuests.Add(q);
            }

        }

        // The old items are destroyed and the list is cleared first, so repeated refreshes do not
        // pile up items.
        for (int j = 0; j < questsObjects.Count; j++)
        {
            Destroy(questsObjects[j]);
        }
        questsObjects.Clear();

        float width = sortedQuests.Count * questScrollItemWidth;
        ContentObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, ContentObject.GetComponent<RectTransform>().sizeDelta.y);

        for (int j = 0; j < sortedQuests.Count; j++)
        {
            GameObject qso = Instantiate(questScrollItemPrefab, ContentObject.transform);
            qso.transform.localScale = new Vector2(0.7f, 0.7f);
            questsObjects.Add(qso);
        }

        // Each item is named by its index in sortedQuests. Quests that IsQuestFromOtherUpdates
        // reports are moved to the end of the content's sibling order.
        for (int i = 0; i < sortedQuests.Count; i++)
        {
            QuestScrollItem qs = questsObjects[i].GetComponent<QuestScrollItem>();
            qs.Initialize(sortedQuests[i].ToString());
            qs.name = i.ToString();

            if(DataUtility.updateData!=null)
                if (DataUtility.updateData.IsQuestFromOtherUpdates(sortedQuests[i]))
                {
                    questsObjects[i].transform.SetAsLastSibling();
                }
        }
    }
    
    public void Init(Transform parent, QuestsCharapter update)
    {
        this.transform.SetParent(parent);
        this.transform.localScale = new Vector3(1,1,1);
        // A fixed offset of 50 along x from the new parent's anchor.
        transform.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(50, 0);
        RefreshQuests(update);
    }
 
    private void Awake()
    {
    }


    /// <summary>
    /// Acts only when the panel becomes visible and an open was requested. The flag is cleared
    /// first, so each request is used once.
    /// </summary>
    void InterfaceSwitch(bool isvisible)
    {
        if(isvisible)
        if (needOpenPanel == true)
        {
           needOpenPanel = false; 
                openpanel(true);
        }
    }

    public void openpanel(bool open) 
    {
        PaiLogger.AddLog("open panel " + open.ToString());      
        if (open)
        {
            // Both directions recompute the start point from the current content width, so the
            // closed position follows the item count. A width of 500 gives a start x of -500.
            tweenposition.from = new Vector2(-1 * ContentObject.GetComponent<RectTransform>().rect.width, 0);
            tweenposition.PlayForward();
            currentstate = panelstate.Opening;
        }
        else
        {   tweenposition.from = new Vector2(-1 * ContentObject.GetComponent<RectTransform>().rect.width, 0);
            tweenposition.PlayReverse();
            currentstate = panelstate.Closing;
        }
    }

    /// <summary>
    /// Checks every frame. A left-button press that is not over any UI element closes the panel,
    /// but only while it is fully Open. OnFinished is cleared first, so the close does not trigger
    /// a pending reopen.
    /// </summary>
    IEnumerator IsMissClick()
    {
        while (true) {
            yield return null;

            if (Input.GetMouseButton(0) && EventSystem.current.IsPointerOverGameObject() == false && currentstate == panelstate.Open)
            {

                OnFinished = null;
                needOpenPanel  = false;
                openpanel(false);


            }

        }

    }


    /// <summary>
    /// Any state other than Opening counts as a finished close.
    /// </summary>
    public void FinishTweenPosition() {
        if (currentstate == panelstate.Opening)
        {
            currentstate = panelstate.Open;
        }
        else
        {
            currentstate = panelstate.Close;
            if (OnFinished != null)
                OnFinished();            
        }
    }

    public panelstate GetPanelState()
    {
        return currentstate;
    }

}
}
