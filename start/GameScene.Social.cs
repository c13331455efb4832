// The social windows' prefabs in the game scene "4", as their prefab assets hold them: the friends
// panel (FriendsPresenter: title, grid, the no-friends label and the friend row CallFriendItem), the
// call-friends window, the sign-in offer (LoginNoticeWindow), the gifts window with its row
// (GiftTakeItem), the trade board (TradeWindow with its order row TradeItem) and the trade shop
// (TradeshopWindow with a player's order, TradeshopOrderItem). The HUD gets the
// friends and gifts buttons ButtonManager serves. The assets wire the sign-in button to Login, the
// gifts' confirm button to CollectGifts and an order's button to TradeItem.Trade: the host's `send`
// calls them. Art is blank.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void SocialPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            // The HUD's friends and gifts buttons; the photos' placeholders are a scene object.
            Transform top = UnityEngine.Object.FindObjectOfType<TopPanelUI>().transform;
            ButtonManager buttons = top.GetComponent<ButtonManager>();
            Add<Button>(Ui("FriendsButton", top).gameObject).onClick.AddListener(buttons.SwitchFriendPanel);
            Add<Button>(Ui("GiftsButton", top).gameObject).onClick.AddListener(buttons.OpenGiftWindow);
            Add<UniversalFriendManager>(new GameObject("UniversalFriendManager"));

            GameObject row = UiPrefab("CallFriendItem");
            Add<BoxCollider>(row);
            Transform call = Ui("Button", row.transform);
            Add<CallFriendItem>(row, "button", call.gameObject, "photo", Add<UITexture>(Ui("Photo", row.transform).gameObject),
                "nameLabel", NguiLabel(row.transform, "Name"), "buttonLabel", NguiLabel(call, "Label"));

            Transform friends = prefabs[typeof(FriendsPresenter)].transform;
            friends.GetComponent<FriendsPresenter>().Set("titleLabel", NguiLabel(friends, "Title")).Set("friendItem", row)
                .Set("noFriendsLabel", NguiLabel(friends, "NoFriends").gameObject).Set("grid", NguiGrid(friends));
            Transform callWindow = prefabs[typeof(CallFriendsWindow)].transform;
            callWindow.GetComponent<CallFriendsWindow>().Set("callFriendItem", row).Set("textLabel", NguiLabel(callWindow, "Text")).Set("grid", NguiGrid(callWindow));

            Transform login = prefabs[typeof(LoginNoticeWindow)].transform, signIn = Ui("Button", login);
            login.GetComponent<LoginNoticeWindow>().Set("checkBox", Ui("CheckBox", login).gameObject).Set("button", signIn.gameObject)
                .Set("messageLabel", NguiLabel(login, "Message")).Set("buttonLabel", NguiLabel(signIn, "Label"))
                .Set("dontShowLabel", NguiLabel(login, "DontShow")).Set("buttonParticles", Ui("Particles", signIn).gameObject)
                .Set("characterSprite", Add<UI2DSprite>(Ui("Character", login).gameObject));

            GameObject gift = UiPrefab("GiftTakeItem");
            Add<GiftTakeItem>(gift, "icon", Add<Image>(Ui("Icon", gift.transform).gameObject), "titleLabel", Label(gift.transform, "Title"), "fromLabel", Label(gift.transform, "From"));
            Transform gifts = prefabs[typeof(GiftWindowUI)].transform, box = Ui("Window", gifts), take = Ui("Take", box), confirm = Ui("Confirm", box);
            gifts.GetComponent<GiftWindowUI>().Set("giftWindow", box.gameObject).Set("giftTakePrefab", gift).Set("takeContainer", take.gameObject)
                .Set("takeGrid", Ui("Grid", take).gameObject).Set("confirmButton", Add<Button>(confirm.gameObject)).Set("confirmButtonlabel", Label(confirm, "Label"))
                .Set("titleLabel", Label(box, "Title")).Set("noGiftsLabel", Label(box, "NoGifts"));

            GameObject order = UiPrefab("TradeItem");
            Add<TradeItem>(order, "needIcon", Add<UI2DSprite>(Ui("Icon", order.transform).gameObject), "needLabel", NguiLabel(order.transform, "Need"),
                "rewardLabel", NguiLabel(order.transform, "Reward"), "timerLabel", NguiLabel(order.transform, "Timer"), "tradeButton", Ui("Trade", order.transform).gameObject);
            Transform trade = prefabs[typeof(TradeWindow)].transform, bar = Ui("TitleBar", trade);
            trade.GetComponent<TradeWindow>().Set("title", bar.gameObject).Set("titleBar", bar.gameObject).Set("titleLabel", NguiLabel(bar, "Title"))
                .Set("description", NguiLabel(trade, "Description")).Set("tradeItem", order).Set("grid", NguiGrid(trade))
                .Set("rightPosition", Ui("Right", trade).gameObject).Set("closeCollider", Add<BoxCollider>(Ui("Close", trade).gameObject));
            TradeshopPrefabs(prefabs);
        }

        // The trade shop's window and its row: a player's order with three slots, each with its sell
        // button ("1".."3", NGUI's: the prefab hands the button to SellItem), item, count, cost, bought
        // and empty labels.
        static void TradeshopPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            GameObject row = UiPrefab("TradeshopOrderItem");
            TradeshopOrderItem order = Add<TradeshopOrderItem>(row, "photo", Add<UITexture>(Ui("Photo", row.transform).gameObject), "levelLabel", NguiLabel(row.transform, "Level"));
            Add<ClickTipOnCollider>(order.photo.gameObject);
            var buttons = new GameObject[3];
            var items = new GameObject[3];
            var sprites = new UI2DSprite[3];
            UILabel[] counts = new UILabel[3], costs = new UILabel[3], bought = new UILabel[3], empty = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                Transform slot = Ui("Slot" + (i + 1), row.transform);
                buttons[i] = new GameObject((i + 1).ToString());
                buttons[i].transform.SetParent(slot, false);
                Add<UISprite>(buttons[i]);
                Add<BoxCollider>(buttons[i]);
                NguiLabel(buttons[i].transform, "Label");
                Add<UIButton>(buttons[i]).onClick.Add(new EventDelegate(order, "SellItem", buttons[i]));
                items[i] = Ui("Item", slot).gameObject;
                sprites[i] = Add<UI2DSprite>(Ui("Icon", items[i].transform).gameObject);
                Add<ClickTipOnCollider>(sprites[i].gameObject);
                counts[i] = NguiLabel(items[i].transform, "Count");
                costs[i] = NguiLabel(items[i].transform, "Cost");
                bought[i] = NguiLabel(slot, "Bought");
                empty[i] = NguiLabel(slot, "Empty");
            }
            order.Set("sellButton", buttons).Set("itemObject", items).Set("itemsSprite", sprites).Set("countLabel", counts)
                .Set("costLabel", costs).Set("buyedLabel", bought).Set("emptyLabel", empty);
            Transform shop = prefabs[typeof(TradeshopWindow)].transform;
            shop.GetComponent<TradeshopWindow>().Set("orderItemPrefab", row).Set("titleLabel", NguiLabel(shop, "Title")).Set("grid", NguiGrid(shop));
        }

        static UILabel NguiLabel(Transform parent, string name) { return Add<UILabel>(Ui(name, parent).gameObject); }

        static GameObject NguiGrid(Transform parent)
        {
            GameObject grid = Ui("Grid", parent).gameObject;
            Add<UIGrid>(grid);
            return grid;
        }
    }
}
