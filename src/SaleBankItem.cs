using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The bank bonus in the sales list: counts its seconds down each second and leaves the list when
/// the bonus ends.
/// </summary>
public class SaleBankItem : MonoBehaviour
{
    public TextMeshProUGUI timerLabel;

    public int timeForBank;

    void Start()
    {
        StartCoroutine(CountDown());
    }

    public void SetNewBankTime(int time)
    {
        timeForBank = time;
        timerLabel.text = TimeConverter.timeToDays(Mathf.Max(0, timeForBank));
    }

    IEnumerator CountDown()
    {
        while (timeForBank > 0)
        {
            timerLabel.text = TimeConverter.timeToDays(timeForBank);
            yield return new WaitForSeconds(1f);
            timeForBank--;
        }
        TopPanelUI.instance.salesPresenter.DeleteSaleBankItem(this);
    }
}
