/*
 * Handles the main interface buttons: opening shop, bank, stock, map, calendar and other windows,
 * showing the bottom panel and the energy hint. Most handlers play a click sound and queue a
 * window through WindowManager at normal priority. Several of them do nothing while UserController
 * reports the tutorial, and OpenShop instead forwards the click to the tutorial. OpenWindow takes
 * an OpenWindowFromPanel value, which the read-only properties return one by one, and dispatches
 * it to the matching handler only when the window queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonManager : MonoBehaviour {
    GameObject openWindow;

    /// <summary>
    /// Each property returns one fixed enum member, so the value can be read from an instance of
    /// this component and passed to OpenWindow.
    /// </summary>
    public OpenWindowFromPanel openShopNew { get { return OpenWindowFromPanel.OpenShopNew; } }
    public OpenWindowFromPanel openShop { get { return OpenWindowFromPanel.OpenShop; } }
    public OpenWindowFromPanel openCloseSettingsWindow { get { return OpenWindowFromPanel.OpenCloseSettingsWindow; } }
    public OpenWindowFromPanel openStock { get { return OpenWindowFromPanel.OpenStock; } }
    public OpenWindowFromPanel openMap { get { return OpenWindowFromPanel.OpenMap; } }
    public OpenWindowFromPanel openCalendar { get { return OpenWindowFromPanel.OpenCalendar; } }
    public OpenWindowFromPanel openAchivementWindow { get { return OpenWindowFromPanel.OpenAchivementWindow; } } 
    public OpenWindowFromPanel openCollectionWindow { get { return OpenWindowFromPanel.OpenCollectionWindow; } }
    public OpenWindowFromPanel openBankCoins { get { return OpenWindowFromPanel.OpenBankCoins; } }
    public OpenWindowFromPanel openBankGems { get { return OpenWindowFromPanel.OpenBankGems; } }
    public OpenWindowFromPanel openWorkerPurchase { get { return OpenWindowFromPanel.OpenWorkerPurchase; } }
    public OpenWindowFromPanel openCookiesPurchase { get { return OpenWindowFromPanel.OpenCookiesPurchase; } }
    public OpenWindowFromPanel openEnergyPurchase { get { return OpenWindowFromPanel.OpenEnergyPurchase; } }
    public OpenWindowFromPanel switchFriendPanel { get { return OpenWindowFromPanel.SwitchFriendPanel; } }
    public OpenWindowFromPanel openpanel { get { return OpenWindowFromPanel.OpenPanel; } }

    /// <summary>
    /// Stops all jobs of the workers held by WorkersController.
    /// </summary>
    public void StopWorkClick()
    {
        WorkersController.Instance.mworkers.StopAllWorks();
    }

    /// <summary>
    /// Opens the coin purchase window with no callback; ignored during the tutorial.
    /// </summary>
    public void OpenBankCoins()
    {
        if (!UserController.instance.isTutorial)
        {
            SoundManager.Instance.PlaySingle("Click");
            WindowManager.instance.helper.OpenPurchaseWindow(Sid.Coin, WindowPriority.Normal, null);
        }
    }

    public void OpenBankGems()
    {
        if (!UserController.instance.isTutorial)
        {
            SoundManager.Instance.PlaySingle("Click");
            WindowManager.instance.helper.OpenPurchaseWindow(Sid.Gem, WindowPriority.Normal, null);
        }
    }

    public void OpenEnergyPurchase()
    {
        if (!UserController.instance.isTutorial)
        {
            SoundManager.Instance.PlaySingle("Click");
            // Does not open a purchase window; it sends the three listed ids to
            // SearchUnitFarm.GoToShop.
            SearchUnitFarm.GoToShop(new List<int>(){20, 82, 83});
        }
    }

    /// <summary>
    /// Shows the hint only when current energy divided by the energy limit is below the top panel's
    /// energy border.
    /// </summary>
    public void OpenEnergyHint(EnergyHintWindow tip)
    {
        if (Stock.instance.GetMaterialCount(Sid.Energy) / Stock.instance.energyLimit < TopPanelUI.instance.energy_border)
        {
            tip.gameObject.SetActive(true);
            tip.Initialization();

            // Copies the localized text without its last character and turns the new last
            // character into a newline. For "abcd" this gives "ab" plus a newline, so the last two
            // characters become one line break. Text shorter than two characters makes the
            // indexing throw.
            char[] temp = Lang.localeDictionary["flash:1382952379831"].ToCharArray(0, Lang.localeDictionary["flash:1382952379831"].Length - 1);
            temp[temp.Length - 1] = '\n';

            // Turns the energy manager's leftTime into a DateTime and formats its minute and
            // second with the "##" pattern.
            System.DateTime expTime = UnixTime.instance.DateTimeFromUnixTime(EnergyManager.instance.leftTime);

            tip.SetEnergyHintDescription(new string(temp), string.Format("{0:##}:{1:##}", expTime.Minute, expTime.Second));
        }
    }

    public void SwitchFriendPanel()
    {
        if (!UserController.instance.isTutorial)
        {
            SoundManager.Instance.PlaySingle("Click");
            WindowManager.instance.AddWindowToQueue<FriendsPresenter>(WindowPriority.Normal, null);
        }
    }

    public void OpenCollectionWindow()
    {
        SoundManager.Instance.PlaySingle("Click");
		WindowManager.instance.AddWindowToQueue<CollectionWindow>(WindowPriority.Normal, null);
    }

    public void OpenAchivementWindow()
    {
        SoundManager.Instance.PlaySingle("Click");
		WindowManager.instance.AddWindowToQueue<AchivementWindow>(WindowPriority.Normal, null);
    }

    /// <summary>
    /// Calls the calendar controller directly instead of queueing a window, and has no tutorial
    /// check.
    /// </summary>
    public void OpenCalendar() {
        SoundManager.Instance.PlaySingle("Click");
        CalendarWindowController.instance.StartInit();
    }

    public void OpenGiftWindow()
    {
        SoundManager.Instance.PlaySingle("Click");
        WindowManager.instance.AddWindowToQueue<GiftWindowUI>(WindowPriority.Normal, null);
    }

    public void OpenMap()
    {
        SoundManager.Instance.PlaySingle("Click");
		WindowManager.instance.AddWindowToQueue<TravelWindow>(WindowPriority.Normal, null);
    }

    public void OpenCloseSettingsWindow()
    {
        SoundManager.Instance.PlaySingle("Click");
		WindowManager.instance.AddWindowToQueue<SettingsWindowUI>(WindowPriority.Normal, null);
    }

    public void OpenStock()
    {
        if (!UserController.instance.isTutorial)
        {
            SoundManager.Instance.PlaySingle("Click");
			WindowManager.instance.AddWindowToQueue<StockWindow>(WindowPriority.Normal, null);
        }
    }

    /// <summary>
    /// During the tutorial the click goes to TutorialController as TutorialUnitClick(false) and no
    /// window is queued.
    /// </summary>
    public void OpenShop()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (UserController.instance.isTutorial)
        {
            TutorialController.instance.TutorialUnitClick(false);
        }
        else
        {
			WindowManager.instance.AddWindowToQueue<UIShopWindow>(WindowPriority.Normal, null);
        }
    }

    /// <summary>
    /// Toggles the bottom panel and clears the top panel mark, both its flag and its object;
    /// skipped entirely during the tutorial.
    /// </summary>
    public void ShowPanel() {
        if (UserController.instance.isTutorial)
            return;
        
        SoundManager.Instance.PlaySingle("Click");
		InterfaceManager.instance.SwitchBottomPanel();
		TopPanelUI.instance._isMark = false;
		TopPanelUI.instance.Mark.SetActive(false);
    }

    /// <summary>
    /// Runs only when WindowManager's queue is empty, so clicks made while any window is queued are
    /// dropped. OpenShopNew and OpenShop both open the same shop. Values with no case, such as
    /// OpenWorkerPurchase and OpenCookiesPurchase, reach default and do nothing.
    /// </summary>
    public void OpenWindow(OpenWindowFromPanel openWindow)
    {
        if (!WindowManager.instance.IsQueueEmpty())
            return;
        
        switch (openWindow)
        {
            case OpenWindowFromPanel.OpenShopNew:
                OpenShop();
                break;
            case OpenWindowFromPanel.OpenShop:
                OpenShop();
                break;
            case OpenWindowFromPanel.OpenCloseSettingsWindow:
                OpenCloseSettingsWindow();
                break;
            case OpenWindowFromPanel.OpenStock:
                OpenStock();
                break;
            case OpenWindowFromPanel.OpenMap:
                OpenMap();
                break;
            case OpenWindowFromPanel.OpenCalendar:
                OpenCalendar();
                break;
            case OpenWindowFromPanel.OpenAchivementWindow:
                OpenAchivementWindow();
                break;
            case OpenWindowFromPanel.OpenCollectionWindow:
                OpenCollectionWindow();
                break;
            case OpenWindowFromPanel.OpenBankCoins:
                OpenBankCoins();
                break;
            case OpenWindowFromPanel.OpenBankGems:
                OpenBankGems();
                break;
            case OpenWindowFromPanel.OpenEnergyPurchase:
                OpenEnergyPurchase();
                break;
            case OpenWindowFromPanel.SwitchFriendPanel:
                SwitchFriendPanel();
                break;
            case OpenWindowFromPanel.OpenPanel:
                ShowPanel();
                break;
            default:
                break;
        }
    }
}
