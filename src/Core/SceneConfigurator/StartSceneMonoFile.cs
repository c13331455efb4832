using Core.DataManagement;
using UnityEngine;

namespace Core.SceneConfigurator
{
    /// <summary>
    /// The start scene's script: holds the data controller and writes its data when the
    /// application goes to the background or quits.
    /// </summary>
    public class StartSceneMonoFile : MonoBehaviour
    {
        public static readonly DataController DataContr = new DataController();

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                DataContr.WriteAll();
            }
        }

        private void OnApplicationQuit()
        {
            DataContr.WriteAll();
        }
    }
}
