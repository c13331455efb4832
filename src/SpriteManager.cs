/*
 * Turns game ids and preview names into Sprite assets and resizes UI sprites.
 * InitializeSpriteManager fills the `materials` and `shop` dictionaries from the sprite lists set
 * in the inspector, and every lookup depends on that having run. Lookups by id first ask
 * StorageManager.GetSid for the object's preview name and then search those dictionaries by that
 * name. The combined lookups check `shop` before `materials`. The two static helpers resize an
 * NGUI UIBasicSprite around its pixel-perfect size.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpriteManager : MonoBehaviour {
    private static SpriteManager _instance;

    /// <summary>
    /// Finds the scene's SpriteManager on first access and caches it; returns null if none is in
    /// the scene.
    /// </summary>
    public static SpriteManager instance
    {
        get
        {
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<SpriteManager>();
            return _instance;
        }
    }
	public List <Sprite> materialsSprites;								// Ставятся-в-инспекторе-все-иконки-из-папки-Bundles/MapObjectsIcons
	public List <Sprite> shopSprites;									// Ставятся-в-инспекторе-все-иконки-из-папки-Bundles/Shop/ShopIcons
	public List <Sprite> territoriesSprites;							// Спрайты-территорий
	public Sprite shineForConfirmButton;								// Эффект-свечения/при-наложении-объекта
	public Sprite arrowSprite;

    [SerializeField]
    private Sprite[] _updatesIcon;
    [SerializeField]
    private int[] _updatesIconOrder; // устанавливается из редактора
    /// <summary>
    /// `_updatesIconOrder` and `_updatesIcon` are parallel arrays, and the index of a matching
    /// shortid selects the icon. With no match, or a match at an index past the icon array, the
    /// first icon is returned; e.g. order {5, 9}, one icon, shortid 9 gives i = 1, which fails `i
    /// &lt; 1`, so `_updatesIcon[0]` comes back.
    /// </summary>
    public Sprite GetUpdateIcon(int shortid)
    {
        for (var i = 0; i < _updatesIconOrder.Length; i++)
        {
            if (_updatesIconOrder[i] == shortid && i < _updatesIcon.Length)
                return _updatesIcon[i];
        }
        return _updatesIcon[0];
    }

    public Dictionary<string, Sprite> materials = new Dictionary<string, Sprite>();
    
    public Dictionary<string, Sprite> shop = new Dictionary<string, Sprite>();
    // Секции магазина
    public Sprite[] UIShopSection;

    [SerializeField]
    private Sprite[] _characterSprites;
    public Sprite[] CharacterSprites { get { return _characterSprites; } }

    // Initialize
    // Создает списки доступных иконок
    // В инспекторе ставятся все иконки
    public void InitializeSpriteManager()
	{
		// `materials` uses a plain Add, so two sprites with the same name, or a second call of
		// this method, throw ArgumentException. `shop` skips null sprites and keeps the first
		// sprite of any repeated name.
		foreach (Sprite sprite in materialsSprites)
			materials.Add (sprite.name , sprite);
		
        foreach (Sprite sprite in shopSprites)
			if (sprite != null && !shop.ContainsKey(sprite.name))			// Не заношу пустые спрайты
                shop.Add(sprite.name, sprite);
	}

	// Этот метод возвращает спрайт-иконку-материала-по-его-сид, используемую здесь и в StockMaterialItem
	private Sprite GetMaterialSprite (int sid)
	{
		return GetMaterialSprite(sid.ToString ());
	}
	
	// Этот-метод-возвращает-спрайт-иконку-материала-по-его-сид, используемую здесь и в StockMaterialItem
	// На вход приходит строка, а пользуемся-в-методе-переменной-целочисленной-с-результатом-преобразования
	private Sprite GetMaterialSprite (string sid)
	{
		// int.Parse throws on a non-numeric string, and the `.preview` access assumes GetSid found
		// the id.
		string sidPreview = StorageManager.GetSid(int.Parse(sid)).preview;

		if (materials.ContainsKey (sidPreview))
			return materials [sidPreview];
		return null;										// НО! В StockMaterialItem-используется результат-а-именно NULL. Завязка
	}

    public Sprite GetMaterialSpriteByName(string preview)
    {
        return materials.ContainsKey(preview) ? materials[preview] : null;
    }

    // Этот-метод-возвращает-спрайт-иконку-объекта-по-его-сид
    private Sprite GetShopSprite (int sid)
	{
		return GetShopSprite(sid.ToString ());
	}
	
	// Этот-метод-возвращает-спрайт-иконку-объекта-по-его-сид
	private Sprite GetShopSprite (string sid)
	{
		string sidPreview = StorageManager.GetSid(int.Parse (sid)).preview;
		if (shop.ContainsKey (sidPreview))
			return shop [sidPreview];
		return null;
	}

    public Sprite GetShopSpriteByName(string preview)
    {
        if (shop.ContainsKey(preview))
            return shop[preview];
        if (materials.ContainsKey(preview))
            return materials[preview];
        return null;
    }

	// Этот-метод-возвращает-спрайт-иконку-по-его-сид, используемую в ShopSendMessage
	public Sprite GetSprite (int sid)
	{
        // Returns null in three cases, each logged: the id is unknown to StorageManager, it has no
        // preview, or the preview is in neither dictionary. A preview found in both dictionaries
        // resolves to the `shop` sprite.
        StorageList.SidOnMapObject sidOnMapObject = StorageManager.GetSid(sid);
        if (sidOnMapObject == null)
        {
            CustomLogger.DebugLogger.Log(this, "Сид " + sid + " отсутсвует в сторэдже ", CustomLogger.LogColor.Olive);
            
            return null;
        }
        string spritePreview = sidOnMapObject.preview;
        if (spritePreview == null)
        {
            CustomLogger.DebugLogger.Log(this, "Сид " + sid + " нет превью", CustomLogger.LogColor.Olive);
            return null;
        }

        if (shop.ContainsKey(spritePreview))
            return shop[spritePreview];
        if (materials.ContainsKey(spritePreview))
            return materials[spritePreview];
        CustomLogger.DebugLogger.Log(this, "Сид " + sid + " отсутсвует в Спрайтменеджере с превью  " + spritePreview, CustomLogger.LogColor.Olive);
        return null;
	}
	
	// Этот-метод-возвращает-спрайт-иконку-по-его-сид, используемую-в-ShopSendMessage
	public Sprite GetSprite (string sid)
	{
		int iSidd;
        // TryParse lets a non-numeric string log an error and return null instead of throwing.
        if (int.TryParse(sid, out iSidd))
			return GetSprite (iSidd);
		else{
			Debug.LogError ("Невозможно парсить строку="+sid);
			return null;
		}
	}

    /// <summary>
    /// Sets the sprite to its native pixel size and shrinks it only when a side exceeds its limit.
    /// The larger side picks the aspect mode; e.g. 40×20 with limits 10×10 is wider than tall, so
    /// it switches to BasedOnWidth and sets width to maxWidth.
    /// </summary>
    public static void MakeSpritePerfect(UIBasicSprite spriteToRemake, int maxWidth = 10, int maxHeight = 10)
    {
        spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        spriteToRemake.MakePixelPerfect();
        if (spriteToRemake.height > maxHeight || spriteToRemake.width > maxWidth)
        {
            if (spriteToRemake.height > spriteToRemake.width)
            {
                spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                spriteToRemake.SetDimensions(10, maxHeight);
            }
            else
            {
                spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                spriteToRemake.SetDimensions(maxWidth, 10);
            }
        }
    }

    /// <summary>
    /// Same resizing as MakeSpritePerfect but without the size test, so sprites already within the
    /// limits are also scaled to maxWidth or maxHeight.
    /// </summary>
    public static void MakeSpritePerfectBigger(UIBasicSprite spriteToRemake, int maxWidth = 10, int maxHeight = 10)
    {
        spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        spriteToRemake.MakePixelPerfect();
        if (spriteToRemake.height > spriteToRemake.width)
        {
            spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            spriteToRemake.SetDimensions(10, maxHeight);
        }
        else
        {
            spriteToRemake.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            spriteToRemake.SetDimensions(maxWidth, 10);
        }
    }
}
