/*
 * Button showing guest bonus progress: while enabled it redraws from the manager's view updates,
 * and a click opens the reward information window.
 */
using UnityEngine;

public class GuestBonusButton : RewardItem {

    void OnEnable()
    {
        // Subscribes in OnEnable and unsubscribes in OnDisable.
        GuestBonusManager.instance.OnButtonViewUpdate += UpdateView;
    }

    public void UpdateView(ButtonUpdateParametr param)
    {
        SetData(SpriteManager.instance.GetSprite(param.sidForSprit), param.messageText);
    }

    public void ButtonClick()
    {
        GuestBonusManager.instance.OpenInformationWindow();
    }

    void OnDisable()
    {
        if(GuestBonusManager.instance != null)
            GuestBonusManager.instance.OnButtonViewUpdate -= UpdateView;
    }
}
