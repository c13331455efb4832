/*
 * Keeps a saved list of buy requests. The constructor loads the saved NetworkSaveData through
 * Read, falls back to a fresh object if the read yields null, and then calls Init. Remove drops
 * the first entry whose WebRequestId matches the id.
 */
using System.Collections.Generic;
using IAPSystem;
using IAPSystem.IapTypes;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    public class IapSaveController : IIapSaveController
    {
        private NetworkSaveData _saveData;

        public IapSaveController()
        {
            _saveData = new NetworkSaveData();
            // Read returns the loaded object instead of filling the instance it is called on, so
            // the result has to be assigned back.
            _saveData = (NetworkSaveData)_saveData.Read();
            _saveData = _saveData ?? new NetworkSaveData();
            // Init creates the list if the loaded data had none, then registers the object with
            // the data controller.
            _saveData.Init();
        }

        public void AddSaveData(Dictionary<string, string> requestData)
        {
            var networkDic = new NetworkBuyRequestDic()
            {
                RequestData = requestData
            };
            _saveData.AddData(networkDic);
        }

        public List<NetworkBuyRequestDic> GetDataList()
        {
            return _saveData.GetDataList();
        }

        public void Remove(int id)
        {
            _saveData.RemoveData(id);
        }
    }
}
