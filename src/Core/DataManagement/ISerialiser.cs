/*
 * Contract for generic saving and loading of data at a file path.
 */
namespace Core.DataManagement
{
    public interface ISerialiser
    {
        void Serialize<T>(string fullPath, T sourceData);
        T DeSerialize<T>(string fullPath);
    }
}
