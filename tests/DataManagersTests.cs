using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataManagersTests : Player
    {
        [Fact]
        public void TheSalesFromTheBundleReplaceTheShippedOnes()
        {
            SalesData shipped = ScriptableObjectManager.Instance.GetData<SalesData>();
            Assert.Equal(500, shipped.GetActions(500).sid);

            SalesData fromBundle = ScriptableObject.CreateInstance<SalesData>();
            fromBundle.actions = new[] { new SalesData.saledata { sid = 700 } };
            fromBundle.moneys = new SalesData.moneydata[0];
            ScriptableObjectManager.Instance.SetData(fromBundle);
            try
            {
                Assert.Same(fromBundle, ScriptableObjectManager.Instance.GetData<SalesData>());
                Assert.Null(ScriptableObjectManager.Instance.GetData<SalesData>().GetMoney("Android"));
            }
            finally
            {
                ScriptableObjectManager.Instance.SetData(shipped);
            }
        }

        [Fact]
        public void DataWithNoAssetReadsAsNull()
        {
            Assert.Null(ScriptableObjectManager.Instance.GetData<CalendarData>());
        }

        [Fact]
        public void TheShipHoldGivesBackItsCountsPlain()
        {
            var hold = new ProtectedDictionary();
            hold.Add(5, 3);
            hold.Add(9, 2);
            hold.Add(5, 1);

            Assert.Equal(new Dictionary<int, int> { { 5, 4 }, { 9, 2 } }, hold.GetDictionary());
        }
    }
}
