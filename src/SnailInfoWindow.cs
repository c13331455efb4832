using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a walking snail (WalkenGolden) is doing: its name, picture and description, and the time
/// left until its product is ready, counted down each second with a progress bar. Opened with
/// "unit" (the snail) and "timer" (its production timer). The window closes itself when the
/// product is ready.
/// </summary>
public class SnailInfoWindow : Window
{
    [SerializeField] private GameObject snailWindow;
    [SerializeField] private TextMeshProUGUI titleLabel;
    [SerializeField] private TextMeshProUGUI descriptionLabel;
    [SerializeField] private TextMeshProUGUI leftTimeLabel;
    [SerializeField] private Image objectSprite;
    [SerializeField] private Image progressBar;

    private int startTime;
    private int finishTime;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        Unit unit = (Unit)contentParams["unit"];
        ((ITimer)contentParams["timer"]).GetTimerStatus(out startTime, out finishTime);

        titleLabel.text = StorageManager.GetSidTitle(int.Parse(unit.sid));
        descriptionLabel.text = Locale.__e("storage:" + unit.sid + ":description");
        objectSprite.sprite = SpriteManager.instance.GetSprite(unit.sid);
        objectSprite.preserveAspect = true;

        StopCoroutine("CountDown");
        StartCoroutine("CountDown");
        iTween.ScaleFrom(snailWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    private IEnumerator CountDown()
    {
        int left = finishTime - UnixTime.instance.GetNowTime();
        while (left > 0)
        {
            leftTimeLabel.text = TimeConverter.timeToString(left);
            progressBar.fillAmount = finishTime > startTime ? 1f - (float)left / (finishTime - startTime) : 1f;
            yield return new WaitForSeconds(1f);
            left = finishTime - UnixTime.instance.GetNowTime();
        }
        CloseWindow();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        StopCoroutine("CountDown");
        base.CloseWindow(CascadeClose);
        snailWindow.transform.localScale = Vector3.one;
    }
}
