/*
 * Lazily created singleton that assigns sprites to UI2DSprite components together with the atlas
 * material found by AtlasManager.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

public class UI2DSpriteSetter
{
    private static UI2DSpriteSetter _instance;
    public static UI2DSpriteSetter Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new UI2DSpriteSetter();
            }

            return _instance;
        }
    }

    private UI2DSpriteSetter()
    {
        
    }

    /// <summary>
    /// The sprite is assigned even when the atlas has no match for its name. In that case the
    /// material stays unchanged.
    /// </summary>
    public void SetSprite(UI2DSprite spriteComp, Sprite sprite)
    {
        spriteComp.sprite2D = sprite;
        AtlasManager.ASM_Return ret = AtlasManager.Instance.GetSpriteByName(sprite.name);
        if(ret == null)
        {
            return;
        }
        spriteComp.material = ret.AtlasSpriteMaterial.material;
    }

    /// <summary>
    /// When no atlas entry matches the name, the component is left untouched.
    /// </summary>
    public void SetSpriteByName(UI2DSprite spriteComp, string spriteName)
    {
        AtlasManager.ASM_Return ret = AtlasManager.Instance.GetSpriteByName(spriteName);
        if (ret == null)
            return;
        spriteComp.sprite2D = ret.sprite;
        spriteComp.material = ret.AtlasSpriteMaterial.material;
    }

    /// <summary>
    /// When no atlas entry matches the id, the component is left untouched.
    /// </summary>
    public void SetSpriteByID(UI2DSprite spriteComp, string sid)
    {
        AtlasManager.ASM_Return ret = AtlasManager.Instance.GetSpriteByID(sid);
        if (ret == null)
            return;
        spriteComp.sprite2D = ret.sprite;
        spriteComp.material = ret.AtlasSpriteMaterial.material;
    }
}
