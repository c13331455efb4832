/*
 * Writes an object as JSON text to a file path with Newtonsoft.Json and reads it back, returning
 * the type's default when the file is missing.
 */
using System.IO;
using CustomLogger;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.DataManagement
{
    public class NewtonsoftSerilizer : ISerialiser
    {
        public void Serialize<T>(string fullPath, T sourceData)
        {
            var serializedData = JsonConvert.SerializeObject(sourceData);
            // StreamWriter replaces any existing file at this path, and WriteLine adds a trailing
            // newline, which the JSON reader skips as whitespace.
            using (var streamWriter = new StreamWriter(fullPath))
            {
                streamWriter.WriteLine(serializedData);
                streamWriter.Close();

            }
        }

        public T DeSerialize<T>(string fullPath)
        {
            var returnData = default(T);

            var isFileExist = File.Exists(fullPath);
            if (!isFileExist)
            {
                DebugLogger.Warning(this, " fileNotExists:" + fullPath, LogColor.Orange, LogPriority.Low);
                // For reference types this returns null.
                return returnData;
            }

            var obj = File.ReadAllText(fullPath);

            returnData = JsonConvert.DeserializeObject<T>(obj);
            return returnData;
        }
    }
}
