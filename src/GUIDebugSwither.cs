/*
 * Shows on-screen debug buttons that toggle each listed GameObject's active state and switch
 * ResourcesMaterial to the Unlit/Texture shader.
 */
using UnityEngine;

public class GUIDEBUGSWITHER : MonoBehaviour
{

    public GameObject[] Gameobjects;
    public Material ResourcesMaterial;

    private void OnGUI()
    {
        for (int i = 0; i < Gameobjects.Length; i++)
        {
            // Rows stack 200 pixels apart, so the button for object 2 starts at y=500.
            if (GUI.Button(new Rect(100, 100 + i * 200, 400, 150), "Disable " + Gameobjects[i].name)){
                Gameobjects[i].SetActive(!Gameobjects[i].activeSelf);
            }

            if (GUI.Button(new Rect(100, 100 + Gameobjects.Length * 200, 400, 150), "Material "))
            {
                ResourcesMaterial.shader = Shader.Find("Unlit/Texture");
            }
        }
    }
}
