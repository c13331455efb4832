/*
 * Saves a list of buy requests under the data path "NetworkSaveData" using the BaseDataObject file
 * helpers. Init creates the list if it is missing and registers the object with the scene's data
 * controller. Entries are looked up and removed by WebRequestId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DataManagement;
using CustomLogger;
using Newtonsoft.Json;

namespace IAPSystem
{
    public class NetworkSaveData : BaseDataObject
    {
        /// <summary>
        /// JsonProperty makes Newtonsoft serialize this private field; it can come back null if the
        /// saved file lacks it.
        /// </summary>
        [JsonProperty]
        private List<NetworkBuyRequestDic> _dataForSendBuyToLocalServer;

        private void CheckForNull()
        {
            if (_dataForSendBuyToLocalServer == null)
            {
                _dataForSendBuyToLocalServer = new List<NetworkBuyRequestDic>();
            }
        }

        public void Init()
        {
            CheckForNull();
            Core.SceneConfigurator.StartSceneMonoFile.DataContr.Register(this);
        }

        /// <summary>
        /// Does not call CheckForNull, so Init must run first or the list may be null.
        /// </summary>
        public void AddData(NetworkBuyRequestDic data)
        {
            _dataForSendBuyToLocalServer.Add(data);
            DebugLogger.Log(this, "AddData: " + _dataForSendBuyToLocalServer.Count);
        }

        /// <summary>
        /// Returns the first entry whose WebRequestId equals id, or null. With duplicate ids, each
        /// RemoveData call removes only one entry.
        /// </summary>
        private NetworkBuyRequestDic FindNetworkDic(int id)
        {
            var found =
                _dataForSendBuyToLocalServer.Select(networkDic => new { networkDic, networkDicId = networkDic.WebRequestId })
                    .Where(a => a.networkDicId == id)
                    .Select(a => a.networkDic)
                    .FirstOrDefault();

            return found;
        }

        public void RemoveData(int id)
        {
            var networkDic = FindNetworkDic(id);

            if (networkDic == null)
            {
                return;
            }

            _dataForSendBuyToLocalServer.Remove(networkDic);
            DebugLogger.Log(this, "RemoveData: " + _dataForSendBuyToLocalServer.Count);
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that change it change the saved data.
        /// </summary>
        public List<NetworkBuyRequestDic> GetDataList()
        {
            CheckForNull();
            return _dataForSendBuyToLocalServer;
        }

        protected override string DataPath
        {
            get { return "NetworkSaveData"; }
        }

        public override void Write()
        {
            WriteDataToFile(DataPath);
        }

        /// <summary>
        /// Returns the loaded object rather than filling this one, so callers must use the returned
        /// value.
        /// </summary>
        public override BaseDataObject Read()
        {
            return ReadDataFromFile<NetworkSaveData>(DataPath);
        }
    }

    /// <summary>
    /// Pairs a request dictionary with the WebRequestId that RemoveData matches on.
    /// </summary>
    public class NetworkBuyRequestDic
    {
        public int WebRequestId;
        public Dictionary<string, string> RequestData;
    }
}
