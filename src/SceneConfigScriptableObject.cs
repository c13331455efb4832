using UnityEngine;

/// <summary>
/// A world's settings (Resources/ScriptableObjects): the world it is for and the shop item types
/// its shop shows. The asset named DefaultSceneConfig serves worlds without their own.
/// </summary>
public class SceneConfigScriptableObject : ScriptableObject
{
    public string SceneID;
    public ShopItemType[] ShopItemTypes;
}
