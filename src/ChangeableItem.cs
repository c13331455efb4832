/*
 * Represents one selectable look for the unit currently picked in RaycastThrow. Initialization
 * fills the title and sprite from the storage JSON and the unit's stage sprites; ChangeSprite
 * either applies the look and closes the unit's window or, while locked, queues a window with the
 * look's requirements, and ChangeStage always queues that window.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class ChangeableItem : MonoBehaviour
{
    public UI2DSprite sprite;
    public UILabel titleLabel;
    public GameObject _lock;
    string sid;
    int level;
    bool isLocked;

    public void Initialization(string sid, int level, bool isLocked, string prewiev)
    {
        this.sid = sid;
        this.level = level;        
        this.isLocked = isLocked;
        if (isLocked) {
            NGUITools.SetActive(_lock, true);
        } else {
            NGUITools.SetActive(_lock, false);
        }

        // The title is read from form.req[level].n of this sid's storage entry, while the
        // requirement window reads form.obj[level].
        data = GameData.instance.jsonData["storage"][sid];
        titleLabel.text = data["form"]["req"][level]["n"].ToString();

        int openProductLevel = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().openProductLevel;
        var sr = RaycastThrow.Instance.pickedUnit.GetComponentInChildren<SpriteRenderer>();
        if (sr != null)
            sprite.material = sr.material;
        if (RaycastThrow.Instance.pickedUnit.GetComponent<Changeable>()) {
            // The stage index is offset by the unit's openProductLevel, e.g. level 1 with
            // openProductLevel 2 shows stage[3]; a unit without Changeable is read as a Castle.
            sprite.sprite2D = RaycastThrow.Instance.pickedUnit.GetComponent<Changeable>().stage[level + openProductLevel];
        } else {
            sprite.sprite2D = RaycastThrow.Instance.pickedUnit.GetComponent<Castle>().stage[level + openProductLevel];
        }
        SpriteManager.MakeSpritePerfect(sprite, 148, 148);

    }
    public JsonData data;

    public void ChangeSprite()
    {
        if (isLocked) {
            JsonData sss = GameData.instance.jsonData["storage"][sid]["form"];
            JsonData req = sss["obj"][level];
            // The message shows the one-based look number over the number of looks, e.g. level 0
            // of 3 gives 1/3.
            var message = "Вид " + (level + 1) + "/" + sss["obj"].Count;

            var whParams = new Hashtable();
            whParams.Add("require", req);
            whParams.Add("description", message);
            whParams.Add("paramString", level.ToString());
            WindowManager.instance.AddWindowToQueue<ActionUniversalWindow>(WindowPriority.Normal, whParams);
        } else {
            // Changeable and Castle units each close their own window type after switching view.
            if (RaycastThrow.Instance.pickedUnit.GetComponent<Changeable>()) {
                RaycastThrow.Instance.pickedUnit.GetComponent<Changeable>().ChangeView(level);
                WindowManager.instance.GetWindow<ChangeableWindow>().CloseWindow();
            } else {
                RaycastThrow.Instance.pickedUnit.GetComponent<Castle>().ChangeView(level);
                WindowManager.instance.GetWindow<CastleWindow>().CloseWindow();
            }
        }

    }

    public void ChangeStage()
    {
        JsonData sss = GameData.instance.jsonData["storage"][sid]["form"];
        JsonData req = sss["obj"][level];
        var message = "Вид " + (level + 1) + "/" + sss["obj"].Count;

        var whParams = new Hashtable();
        whParams.Add("require", req);
        whParams.Add("description", message);
        whParams.Add("paramString", level.ToString());
        WindowManager.instance.AddWindowToQueue<ActionUniversalWindow>(WindowPriority.Normal, whParams);
    }
}
