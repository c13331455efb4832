using System.IO;
using UnityEngine;

namespace Core.DataManagement
{
    /// <summary>
    /// Data kept on the device as a file under Application.persistentDataPath, named by DataPath.
    /// Write saves this object whole; Read returns the saved one, or null when there is no file.
    /// </summary>
    public abstract class BaseDataObject
    {
        private static readonly ISerialiser Serialiser = new NewtonsoftSerilizer();

        protected abstract string DataPath { get; }

        public abstract void Write();

        public abstract BaseDataObject Read();

        protected void WriteDataToFile(string dataPath)
        {
            Serialiser.Serialize<object>(GetFullPath(dataPath), this);
        }

        protected T ReadDataFromFile<T>(string dataPath) where T : BaseDataObject
        {
            return Serialiser.DeSerialize<T>(GetFullPath(dataPath));
        }

        private static string GetFullPath(string dataPath)
        {
            return Path.Combine(Application.persistentDataPath, dataPath);
        }
    }
}
