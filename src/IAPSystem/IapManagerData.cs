/*
 * Holds IapManager's state: the buy-readiness flag, store products and purchases from inventory
 * queries, and the item being bought.
 */
using System.Collections.Generic;

namespace IAPSystem
{
    public class IapManagerData
    {
        public bool ReadyToBuy;
        public IapManagerState State;
        public List<IapProductStoreItem> PlayProductList;
        public List<GooglePurchase> GooglePurchases;

        private IapItem _curItem;

        public IapItem CurIapItem {
            get { return _curItem;}
            set { _curItem = value; }
        }
    }
}
