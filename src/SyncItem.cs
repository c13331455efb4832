/*
 * Shows one selectable save row in the game sync window. Initialization fills the labels with a
 * save's name, level, gems, coins and date, and stores its device id and whether its version is
 * valid. Choose either records that device id as the window's choice and highlights the row, or
 * queues an error window. Start caches the window, so Choose relies on Start having run.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SyncItem : MonoBehaviour
{

    public TextMeshProUGUI name;
    public TextMeshProUGUI level;
    public TextMeshProUGUI gemsCount;
    public TextMeshProUGUI coinsCount;
    public TextMeshProUGUI buttonLabel;
    public Image shine;
    public TextMeshProUGUI timeLabel;

    private string deviceId;
    private bool isValidVersion;
    private GameSyncWindow gameSyncWindow;

    // Use this for initialization
    void Start()
    {
        gameSyncWindow = WindowManager.instance.GetWindow<GameSyncWindow>();
    }

    public void Initialization(int level, int exp, int gemsCount, int coinsCount, string name, int time, string deviceId, bool validVersion)
    {

        Debug.LogError("Initialization " + name + " time " + time);
        this.buttonLabel.text = Lang.localeDictionary["flash:1382952379978"];//confirm
        this.name.text = name;
        this.level.text = level.ToString();
        this.gemsCount.text = gemsCount.ToString();
        this.coinsCount.text = coinsCount.ToString();
        isValidVersion = validVersion;

        timeLabel.text = time.ToString();

        this.deviceId = deviceId;
        // A time of zero marks the current save; other values are Unix times shown as
        // year/month/day without zero padding.
        if (time == 0)
        {
            timeLabel.text = "Current";
        }
        else
        {
            System.DateTime newTime = UnixTime.instance.DateTimeFromUnixTime(time);
            timeLabel.text = newTime.Year + "/" + newTime.Month + "/" + newTime.Day;
        }
    }

    public void Choose()
    {
        SoundManager.Instance.PlaySingle(SoundVocabulary.Click);
        if (isValidVersion)
        {
            gameSyncWindow.choosedItemId = deviceId;
            Debug.LogError("Chose " + deviceId);
            MakeShine();
        }
        else
        {
            Hashtable args = new Hashtable();
            args.Add("title", Lang.localeDictionary["flash:1382952379725"]); //Error                                          
            args.Add("message", Lang.localeDictionary["flash:1478012605529"]);
            args.Add("incomeSprite", string.Empty);
            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, args);
        }

    }

    private void MakeShine()
    {
        // Clears the shine on every row under the grid before turning on this one, so only this
        // row stays highlighted.
        var syncItems = gameSyncWindow.grid.GetComponentsInChildren<SyncItem>();
        foreach (var item in syncItems)
        {
            item.shine.enabled = false;
        }
        shine.enabled = true;
    }
}
