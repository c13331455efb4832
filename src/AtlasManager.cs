/*
 * Maps sprite names and storage IDs to sprites held in configured atlases, each paired with its
 * material. The scene's manager is found lazily on first Instance access, which also builds one
 * name-to-sprite table per atlas. Lookups then scan the atlases in list order and return the first
 * match together with its atlas entry, or null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AtlasSpriteMat
{
    public Texture2D atlas;
    public Material material;
    public Sprite[] sprites;

    /// <summary>
    /// Filled by Initialize from sprites and stays null until then.
    /// </summary>
    public Dictionary<string, Sprite> spriteTable;
}

public class AtlasManager:MonoBehaviour
{

    public List<AtlasSpriteMat> AtlasSpriteMaterial;
    public class ASM_Return{
        public Sprite sprite{ get; set; }
        public AtlasSpriteMat AtlasSpriteMaterial{ get; set; }
    }

    static AtlasManager _instnace = null;
    public static AtlasManager Instance
    {
        get
        {
            // The first access finds the scene object and initializes it once; later accesses
            // reuse the cached reference.
            if(_instnace == null)
            {
                AtlasManager m = FindObjectOfType<AtlasManager>();
                if(m == null)
                {
                    Debug.LogError("AtlasManager: There is no \"AtlasManager object in scene\"");
                }

                _instnace = m;
                _instnace.Initialize();
            }
            return _instnace;
        }
    }

    /// <summary>
    /// Reads the preview field of the storage entry keyed by sid in the game's JSON data, and
    /// returns null for an unknown ID.
    /// </summary>
    public string GetSpriteName(string sid)
    {

        LitJson.JsonData k = GameData.instance.jsonData["storage"];
        if (!k.Keys.Contains(sid))
        {
            return null;
        }
        k = k[sid];
        return k["preview"].ToString();
    }

    public ASM_Return GetSpriteByID(string sid)
    {
        string spriteName = GetSpriteName(sid);
        if (spriteName == null)
        {
            return null;
        }

        ASM_Return result = GetSpriteByName(spriteName);

        return result;
    }

    public ASM_Return GetSpriteByName(string spriteName)
    {
        ASM_Return result = null;

        // A name present in two atlases resolves to the earlier one in the list.
        foreach (AtlasSpriteMat m in AtlasSpriteMaterial)
        {
            if (m.spriteTable.ContainsKey(spriteName))
            {
                result = new ASM_Return();
                result.sprite = m.spriteTable[spriteName];
                result.AtlasSpriteMaterial = m;
                break;
            }
        }

        return result;
    }

    protected void Initialize()
    {
        foreach (AtlasSpriteMat ASM in AtlasSpriteMaterial)
        {
            ASM.spriteTable = new Dictionary<string, Sprite>(ASM.sprites != null ? ASM.sprites.Length : 0);
            if (ASM.sprites != null)
            {
                foreach (Sprite s in ASM.sprites)
                {
                    // Duplicate names within one atlas keep the first sprite.
                    if (!ASM.spriteTable.ContainsKey(s.name))
                    {
                        ASM.spriteTable.Add(s.name, s);
                    }
                }
            }
        }
    }
}
