/*
 * Turns UnitPool.OnAllUnitsLoad into a static StockLoadFinish event. The custom add and remove
 * accessors attach the relay when a handler subscribes and detach it once the last handler leaves.
 */
using System;
using IAPSystem.IapTypes;
using UnityEngine;

namespace IAPSystem
{
    public class IapWorldLoader
    {
        public static event Action StockLoadFinish
        {
            add
            {
                _stockLoadFinish += value;
                // Removing before adding keeps this class at a single relay subscription, however
                // many handlers subscribe.
                UnitPool.OnAllUnitsLoad -= UnitPoolOnOnAllUnitsLoad;
                UnitPool.OnAllUnitsLoad += UnitPoolOnOnAllUnitsLoad;
            }
            remove
            {
                _stockLoadFinish -= value;
                // The relay is detached only when no handlers remain.
                if (_stockLoadFinish == null) UnitPool.OnAllUnitsLoad -= UnitPoolOnOnAllUnitsLoad;
            }
        }

        private static void UnitPoolOnOnAllUnitsLoad()
        {
            StockLoadFinishHandler();
        }

        private static event Action _stockLoadFinish;

        private static void StockLoadFinishHandler()
        {
            if (_stockLoadFinish != null) _stockLoadFinish();
        }
    }
}
