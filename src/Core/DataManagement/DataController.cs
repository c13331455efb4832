using System.Collections.Generic;

namespace Core.DataManagement
{
    /// <summary>
    /// The data objects that are saved together: each registered object is written by WriteAll.
    /// </summary>
    public class DataController
    {
        private readonly List<BaseDataObject> _dataObjects = new List<BaseDataObject>();

        /// <summary>
        /// Registering the same object twice keeps one entry.
        /// </summary>
        public void Register(BaseDataObject dataObject)
        {
            if (!_dataObjects.Contains(dataObject))
            {
                _dataObjects.Add(dataObject);
            }
        }

        public void WriteAll()
        {
            foreach (var dataObject in _dataObjects)
            {
                dataObject.Write();
            }
        }
    }
}
