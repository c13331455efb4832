using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The hint under the energy counter: when the next energy comes and that more can be bought.
/// Shown by ButtonManager.OpenEnergyHint; it hides itself after SHOW_TIME seconds or on a tap.
/// </summary>
public class EnergyHintWindow : MonoBehaviour
{
    const float SHOW_TIME = 3f;

    [SerializeField] private TextMeshProUGUI titleLabel;
    [SerializeField] private TextMeshProUGUI descriptionLabel;
    [SerializeField] private TextMeshProUGUI timeLabel;

    public void Initialization()
    {
        titleLabel.text = StorageManager.GetSidTitle(Stock.ENERGY);
        StopCoroutine("HideLater");
        StartCoroutine("HideLater");
    }

    public void SetEnergyHintDescription(string description, string time)
    {
        descriptionLabel.text = description;
        timeLabel.text = time;
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(SHOW_TIME);
        Hide();
    }

    public void Hide()
    {
        StopCoroutine("HideLater");
        gameObject.SetActive(false);
    }
}
