/*
 * Singleton around the GoogleIAB billing plugin. Init subscribes to the IapEventListener billing
 * events and starts the service. State then moves from None to BillingReady when billing is
 * supported; at that point inventory is queried for the static SKUs. It moves to QueryReady when
 * that query succeeds, which invokes ReadyToBuyConsume. TryFullyInit resumes from whatever state
 * was reached. Buy and Consume pass the type's IapName as the product id.
 */
using System;
using System.Collections.Generic;
using IAPSystem.IapTypes;
using CustomLogger;
using UnityEngine;

namespace IAPSystem
{
    public enum IapNativeBuyerState
    {
        None,
        BillingReady,
        QueryReady
    }

    public class IapNativeBuyer : IIapNativeAndroid
    {

        private IapNativeBuyerState _state;
        private IapNativeBuyerState State
        {
            get { return _state; }
            // Every assignment of QueryReady invokes ReadyToBuyConsume, even if the state was
            // already QueryReady.
            set
            {
                _state = value;

                if (value == IapNativeBuyerState.QueryReady)
                {
                    ReadyToBuyConsumeHandler();
                }
            }
        }

        public static IapNativeBuyer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Passed to GoogleIAB.init on every ServiceInit call.
        /// </summary>
        const string AppKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        /// <summary>
        /// Public field, so any caller can replace the handler set rather than add to it.
        /// </summary>
        public Action ReadyToBuyConsume;

        public void Buy(IapType type)
        {
            GoogleIAB.purchaseProduct(type.IapName);
        }

        public void Consume(IapType type)
        {
            var iapName = type.IapName;
            GoogleIAB.consumeProduct(iapName);
        }

        /// <summary>
        /// Static overload for callers that have only the product name, not an IapType.
        /// </summary>
        public static void Consume(string iapName)
        {
            GoogleIAB.consumeProduct(iapName);
        }

        /// <summary>
        /// Created once in the static constructor; the private constructor keeps other code from
        /// making more instances.
        /// </summary>
        static readonly IapNativeBuyer instance;

        static IapNativeBuyer()
        {
            instance = new IapNativeBuyer();
        }

        IapNativeBuyer()
        {
        }

        /// <summary>
        /// Each call adds all four handlers again, so repeated calls make every billing event run
        /// its handler once per call.
        /// </summary>
        public void Init()
        {
            State = IapNativeBuyerState.None;
            IapEventListener.BillingSupportedEvent += BillingSupportedEvent;
            IapEventListener.BillingNotSupportedEvent += BillingNotSupportedEvent;
            IapEventListener.QueryInventorySucceeded += QueryInventorySucceeded;
            IapEventListener.QueryInventoryFailed += QueryInventoryFailed;
            ServiceInit();
        }

        private void ServiceInit()
        {
            GoogleIAB.enableLogging(true);
            GoogleIAB.init(AppKey);
        }

        /// <summary>
        /// Retries from the current stage. None restarts the service, BillingReady re-runs the
        /// inventory query, and QueryReady needs nothing.
        /// </summary>
        public void TryFullyInit()
        {
            switch (State)
            {
                case IapNativeBuyerState.None:
                    ServiceInit();
                    break;
                case IapNativeBuyerState.BillingReady:
                    BillingSupportedEvent();
                    break;
                case IapNativeBuyerState.QueryReady:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void BillingNotSupportedEvent(string s)
        {
            // Going back to None makes the next TryFullyInit start the service again.
            State = IapNativeBuyerState.None;
        }


        private void AutoConsumeAll()
        {
        }

        private void BillingSupportedEvent()
        {
            // The state is set before the query because both inventory callbacks ignore results
            // unless the state is BillingReady.
            State = IapNativeBuyerState.BillingReady;

            var skus = IapExtensions.GetStaticTypes();
            GoogleIAB.queryInventory(skus);
        }

        private void QueryInventoryFailed(string s)
        {
            if (State != IapNativeBuyerState.BillingReady)
            {
                DebugLogger.Log(this, "State is not BillingReady: " + State);
                return;
            }

            // A failed query leaves the state at BillingReady, so TryFullyInit will retry the
            // query.
            State = IapNativeBuyerState.BillingReady;
        }

        private void QueryInventorySucceeded(List<IapProductStoreItem> iapProductStoreItems, List<GooglePurchase> googlePurchases)
        {
            DebugLogger.Log(this, "QueryInventorySucceeded");

            // Ignores a success that arrives in any other state, including a second success once
            // already QueryReady.
            if (State != IapNativeBuyerState.BillingReady)
            {
                DebugLogger.Log(this, "State is not BillingReady: " + State);
                return;
            }

            State = IapNativeBuyerState.QueryReady;

        }

        private void ReadyToBuyConsumeHandler()
        {
            if (ReadyToBuyConsume != null) ReadyToBuyConsume();
        }
    }
}
