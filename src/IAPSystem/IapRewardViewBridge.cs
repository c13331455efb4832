/*
 * Connects purchases to the game UI. After a buy click it saves user data and closes the action
 * windows. ShowDropReward plays a bank drop animation sized by the amount parsed from the product
 * name. AfterRewardComplete sets the VIP preference, adds the reward to Stock and animates it.
 * ActionServerNames holds the server type labels used by OrderData.
 */
using System;
using System.Collections.Generic;
using IAPSystem.IapTypes;
using SaveManagerNamespace;
using UnityEngine;

namespace IAPSystem
{
    public static class IapRewardViewBridge
    {
        public static void OnAfterClickBuyBtn()
        {
            Debug.Log("OnAfterClickBuyBtn");
            Debug.Log("CloseActionWindows");
            SaveManager.instance.SaveUserData();
            WindowManager.instance.CloseActionWindows();
        }

        public static void ShowDropReward(string iapName)
        {
            // Case-sensitive check; names without "coins" or "gems" return before the VIP flag is
            // set.
            if (
                !(iapName.Contains("coins") || iapName.Contains("gems"))
                )
            {
                return;
            }

            PrefsManager.SetObj(PrefsTypes.Vip, 1);
            // The drop starts two units above the main camera, and z is then forced to 0.
            Vector3 bankPosition = Camera.main.gameObject.transform.position + new Vector3(0, 2, 0);
            bankPosition.z = 0f;

            // Only names containing "_coins" give Coins; everything else reaching here, including
            // gems names, gives Crystals.
            var iconType = iapName.Contains("_coins")
                ? Treasures.DropType.Coins
                : Treasures.DropType.Crystals;

            string[] names = iapName.Split('_');
            // The name must start with an integer before its first underscore, or int.Parse
            // throws. For example, "25_coins" gives 25.
            int curCost = int.Parse(names[0]);

            // Size buckets: below 5 gives 1, 5–9 gives 2, 10–19 gives 3, 20–49 gives 4, 50–99
            // gives 5, and 100 or more gives 6. So 25 gives size 4.
            int size = 1;
            bool condSize2 = curCost >= 5 && curCost < 10;
            bool condSize3 = curCost >= 10 && curCost < 20;
            bool condSize4 = curCost >= 20 && curCost < 50;
            bool condSize5 = curCost >= 50 && curCost < 100;
            bool condSize6 = curCost >= 100;

            if (condSize2)
            {
                size = 2;
            }
            else if (condSize3)
            {
                size = 3;
            }
            else if (condSize4)
            {
                size = 4;
            }
            else if (condSize5)
            {
                size = 5;
            }
            else if (condSize6)
            {
                size = 6;
            }

            Treasures.instance.StartCoroutine(
                Treasures.instance.BankWindowDrop(size, (int)iconType, bankPosition)
                );
        }

        public static void AfterRewardComplete(Dictionary<int, int> reward)
        {
            PrefsManager.SetObj(PrefsTypes.Vip, 1);
            Debug.Log("AfterRewardComplete " + reward.DictionaryToString());
            Vector3 bankPosition = Camera.main.gameObject.transform.position + new Vector3(0, 2, 0);
            bankPosition.z = 0f;

            // The reward goes into Stock before the bonus animation starts.
            Stock.instance.AddAll(reward);

            Treasures.instance.StartCoroutine(
                Treasures.instance.InstantiateBonus(reward, bankPosition, true, 1f)
                );
        }
    }

    public class ActionServerNames
    {
        public const string ActionName = "Promo";
        public const string BigsaleName = "Bigsales";
        public const string CoinsName = "Coins";
        public const string GemsName = "Gems";
    }
}
