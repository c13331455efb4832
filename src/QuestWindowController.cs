/*
 * Tip controller that fills a lookup of quest sids from its serialized array at Start and can
 * queue quest windows; its Handle override does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestWindowController : TipController
{
    public string ID;
    public string[] QuestSids;

    private Dictionary<string, string> quest_sids;
    private QuestWindow qw;

    void Start()
    {
        // Capacity is the array length; repeated sids are skipped because Dictionary.Add would
        // throw on a duplicate key.
        quest_sids = new Dictionary<string, string>(this.QuestSids.Length);
        foreach (string sid in QuestSids) {
            if (!this.quest_sids.ContainsKey(sid))
            {
                this.quest_sids.Add(sid, sid);
            }
        }
    }

    public override void Handle(object param = null, string sid = "")
    {
    }

    private void waitForWindow(string id)
    {
        Hashtable ht = new Hashtable();
        ht.Add("questId", id);
        WindowManager.instance.AddWindowToQueue<QuestWindow>(WindowPriority.Low, ht);
    }
}
