using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The calendar: a month's days over its picture. Each opened day uncovers its piece of the
/// picture; today's gift is taken for free, a missed day of this month or the last one is bought.
/// With every day opened the month's reward can be taken. CalendarWindowController decides; this
/// window draws and passes the taps on.
/// </summary>
public class CalendarWindowView : Window
{
    /// <summary>The day cells, day 1 first: each a Button with an Image cover and a day text.</summary>
    public Transform[] itemTransform;
    public Transform rewardTransform;
    public TextMeshProUGUI monthLabel;
    public TextMeshProUGUI daysCountLabel;
    public TextMeshProUGUI rewardLabel;
    public Image rewardIcon;
    public Button rewardButton;
    public GameObject rewardCollectedMark;
    public Image puzzleImage;

    private int month;
    private int today;
    private bool listening;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        if (!listening)
        {
            for (int i = 0; i < itemTransform.Length; i++)
            {
                int day = i + 1;
                itemTransform[i].GetComponent<Button>().onClick.AddListener(() => DayClicked(day));
            }
            rewardButton.onClick.AddListener(CalendarWindowController.instance.GetReward);
            rewardButton.onClick.AddListener(() => SetRewardLocked(true, true));
            listening = true;
        }
        CalendarWindowController.instance.OpenCalendar();
    }

    /// <summary>
    /// today is the day of the month when the month shown is the current one, else 0.
    /// </summary>
    public void SetCalendarMonth(string title, List<int> openedDays, int today, int daysInMonth, int month)
    {
        this.month = month;
        this.today = today;
        monthLabel.text = title;
        for (int i = 0; i < itemTransform.Length; i++)
        {
            int day = i + 1;
            itemTransform[i].gameObject.SetActive(day <= daysInMonth);
            itemTransform[i].GetComponentInChildren<TextMeshProUGUI>().text = day.ToString();
            itemTransform[i].localScale = day == today ? new Vector3(1.2f, 1.2f, 1f) : Vector3.one;
            SetOpened(day, openedDays.Contains(day));
        }
    }

    public void SetReward(Sprite icon, string title, int rewardSid)
    {
        rewardIcon.sprite = icon;
        rewardLabel.text = title;
    }

    public void SetPuzzleImage()
    {
        CalendarData.MonthData data = ScriptableObjectManager.Instance.GetData<CalendarData>().DataData[month];
        puzzleImage.sprite = Resources.Load<Sprite>(data.backview);
    }

    public void SetRewardLocked(bool locked, bool collected)
    {
        rewardButton.interactable = !locked;
        rewardCollectedMark.SetActive(collected);
    }

    public void SetDaysCount(int opened, int days)
    {
        daysCountLabel.text = opened + "/" + days;
    }

    public void Next()
    {
        CalendarWindowController.instance.ClickNext();
    }

    public void Prev()
    {
        CalendarWindowController.instance.ClickPrew();
    }

    /// <summary>
    /// Today is taken; an earlier day of this month, or any day of the month before, is bought.
    /// Later days do nothing.
    /// </summary>
    private void DayClicked(int day)
    {
        int currentMonth = UnixTime.instance.DateTimeFromUnixTime().Month;
        if (today > 0 && day == today)
            CalendarWindowController.instance.TryCollectSelected(day);
        else if ((today > 0 && day < today) || (today == 0 && month % 12 + 1 == currentMonth))
            CalendarWindowController.instance.TryBuySelected(day);
        else
            return;
        SetOpened(day, CalendarWindowController.openedMonth[month].Contains(day));
    }

    /// <summary>
    /// An opened day drops its cover, so its piece of the picture shows.
    /// </summary>
    private void SetOpened(int day, bool opened)
    {
        itemTransform[day - 1].GetComponent<Image>().enabled = !opened;
        itemTransform[day - 1].GetComponent<Button>().interactable = !opened;
    }
}
