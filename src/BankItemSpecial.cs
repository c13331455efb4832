/*
 * Runs one coin or gem pack tile for the special bank window, drawn with NGUI widgets, and acts as
 * the IIapItem handed to IapManager. Initialize styles the labels for the currency, reads the pack
 * from StorageManager and caches price, count, bonus amount and sid. OnEnable draws the bonus
 * state, subscribes ChooseFocus to the static BankWindowSpecial.OnFocusUpdateSp event, which
 * OnDisable removes, and starts the star effect picked by sid. ChooseFocus sets the play flag that
 * the endless star coroutine polls. Whether the bonus shows is decided by
 * SalesManager.IsMoneyEnabled, not by the window.
 */
using System.Collections;
using System.Collections.Generic;
using CustomLogger;
using IAPSystem;
using IapTypes = IAPSystem.IapTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BankItemSpecial : MonoBehaviour, IIapItem {
    public UILabel titleLabel;
    public UILabel priceLabel;
    public UILabel countLabel;

    public UI2DSprite sprite;

    public UISprite currencySprite;
    public UISprite buttonSprite;

    public GameObject currencyObj;

    public GameObject purpleStar;
    public GameObject yellowStar;

    public UISprite backSprite;
    public UISprite ribbon;
    public UILabel ribbonLabel;

    public GameObject bestDeal;
    public GameObject usersChoice;

    /// <summary>
    /// Text form of socialprice; GetIapType matches it against fixed strings and throws on anything
    /// else.
    /// </summary>
    public string _price;

    private bool isgems;
    private bool bonusLevelNow;
    private bool play;

    /// <summary>
    /// Serialized, so it shows in the Inspector, but Initialize overwrites it from the pack data.
    /// </summary>
    [SerializeField]
    private int count;
    private int sid;

    private int extraCount;

    /// <summary>
    /// Coin and gem tiles differ only in the currency sprite name and the price label's effect
    /// color; the count label is styled the same for both. The id indexes the coins list for coins
    /// and the reals list for gems.
    /// </summary>
    public void Initialize(int id, bool _isgems) {
        isgems = _isgems;
        NGUITools.SetActive(bestDeal, false);
        NGUITools.SetActive(usersChoice, false);

        StorageList.RealsData data;
        if (!isgems) {
            currencySprite.spriteName = "1 bt yellow_coin";
            SpriteManager.MakeSpritePerfect(currencySprite, 52, 52);

            countLabel.color = Color.white;
            countLabel.effectColor = new Color32(120, 89, 38, 255);
            priceLabel.color = Color.white;
            priceLabel.effectColor = new Color32(163, 99, 0, 255);

            data = StorageManager.storagelist.coins[id];
		} else {
            currencySprite.spriteName = "2 bt yellow_crystals";
            SpriteManager.MakeSpritePerfect(currencySprite, 52, 52);

            countLabel.color = Color.white;
            countLabel.effectColor = new Color32(120, 89, 38, 255);
            priceLabel.color = Color.white;
            priceLabel.effectColor = new Color32(15, 9, 180, 255);

            data = StorageManager.storagelist.reals[id];
		}

        // Count, bonus and sid are cached here because CheckBonuses, the star choice and the
        // IIapItem methods read them later.
        _price = data.socialprice.ToString();
        count = data.price;
        extraCount = data.extra;
        sid = data.Id;

        titleLabel.text = StorageManager.GetSidTitle(sid);

        float localprice = data.socialprice - 0.01f;
        priceLabel.text = "$" + localprice;

        sprite.sprite2D = SpriteManager.instance.GetShopSpriteByName(StorageManager.GetSid(sid).preview);

        // Сумма IAP на кнопке
        priceLabel.text = this.GetSimpleCostPrice();
	}

    private void CheckBonuses()
    {
        // When money sales are enabled, the label joins count and bonus with an NGUI color tag;
        // for count 100 and extra 20 it reads "100 +" followed by the tag and 20. The currency
        // icon moves to a gem or coin position. Otherwise only the count shows and the icon goes
        // to a third, fixed position.
        if (SalesManager.Instance.IsMoneyEnabled())
        {
            bonusLevelNow = true;
            if (isgems)
            {
                countLabel.text = count.ToString() + " +[C85BDCFF]" + extraCount.ToString();
                currencyObj.transform.localPosition = new Vector3(62.2f, -132f, 0f);
            }
            else
            {
                countLabel.text = count.ToString() + " +[F2C346FF]" + extraCount.ToString();
                currencyObj.transform.localPosition = new Vector3(31.71f, -132f, 0f);
            }
        }
        else
        {
            currencyObj.transform.localPosition = new Vector3(60f, -132f, 0f);
            countLabel.text = count.ToString();
            bonusLevelNow = false;
        }
    }

    void OnEnable() {
        CheckBonuses();
        BankWindowSpecial.OnFocusUpdateSp += ChooseFocus;
        StartCoroutine("ChooseStarVariant");
    }

    /// <summary>
    /// sid is read only after the 0.2 second wait, so an Initialize call made within that time
    /// decides the variant. Sids 92 to 97 each get the yellow star at their own local position; any
    /// other sid gets the purple star at (0, 55).
    /// </summary>
    IEnumerator ChooseStarVariant() {
        yield return new WaitForSeconds(0.2f);
        switch (sid) {
        case 92:
            StartCoroutine(EffectStarCor(new Vector2(-42, -65), yellowStar));
            break;
        case 93:
            StartCoroutine(EffectStarCor(new Vector2(-6, -65), yellowStar));
            break;
        case 94:
            StartCoroutine(EffectStarCor(new Vector2(44, 46), yellowStar));
            break;
        case 95:
            StartCoroutine(EffectStarCor(new Vector2(3, 73), yellowStar));
            break;
        case 96:
            StartCoroutine(EffectStarCor(new Vector2(-8, 80), yellowStar));
            break;
        case 97:
            StartCoroutine(EffectStarCor(new Vector2(58, -30), yellowStar));
            break;
        default:
            StartCoroutine(EffectStarCor(new Vector2(0, 55), purpleStar));
            break;
        }
    }

    /// <summary>
    /// Redraws the bonus label first. Gem tiles play when rubies is true and coin tiles when it is
    /// false.
    /// </summary>
    void ChooseFocus(bool rubies) {
        CheckBonuses();
        if (isgems) {
            play = rubies;
        } else {
            play = !rubies;
        }
    }

    /// <summary>
    /// Runs until the coroutine is stopped. While play is true it spawns a star under the preview
    /// sprite at the given local position, on the OverUILayer sorting layer, then waits a random 3
    /// to 6 seconds. While play is false it checks again every frame.
    /// </summary>
    IEnumerator EffectStarCor(Vector3 position, GameObject starVariant) {
        while (true) {
            while (play) {
                GameObject star = Instantiate(starVariant, Vector3.zero, Quaternion.identity);
                star.transform.parent = sprite.transform;
                star.transform.localPosition = position;

				star.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
				yield return new WaitForSeconds(UnityEngine.Random.Range(3, 6f));
            }
            yield return null;
        }
    }

    /// <summary>
    /// Removes the handler added in OnEnable so the static event does not keep calling a disabled
    /// tile.
    /// </summary>
    void OnDisable() {
        BankWindowSpecial.OnFocusUpdateSp -= ChooseFocus;
    }
    #region IAP

    /// <summary>
    /// Adds a "GetSKU" entry to the component's context menu in the Inspector that logs the
    /// IapType's name, type name and Google Play name as errors.
    /// </summary>
    [ContextMenu("GetSKU")]
    private void test() {
        Debug.LogError(GetIapType().IapName);
        Debug.LogError(GetIapType().GetIapTypeName());
        Debug.LogError(GetIapType().GetIapTypeNameGooglePlayName());
    }

    #region Реализация интефрейса IIapItem

    /// <summary>
    /// Same mapping as the regular bank tile, except the coin table accepts "2" for Coins2. The gem
    /// table has no "2" entry, and unmatched text throws.
    /// </summary>
    public IapTypes.IapType GetIapType() {
        IapTypes.IapType iapType = new IapTypes.IapType();
        if (!isgems) {
            switch (_price) {
                case "100":
                    iapType = IapTypes.IapCoinsTypes.Coins100;
                    break;
                case "50":
                    iapType = IapTypes.IapCoinsTypes.Coins50;
                    break;
                case "20":
                    iapType = IapTypes.IapCoinsTypes.Coins20;
                    break;
                case "10":
                    iapType = IapTypes.IapCoinsTypes.Coins10;
                    break;
                case "5":
                    iapType = IapTypes.IapCoinsTypes.Coins5;
                    break;
                case "3":
                    iapType = IapTypes.IapCoinsTypes.Coins3;
                    break;
                case "2":
                    iapType = IapTypes.IapCoinsTypes.Coins2;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Данная цена отсутствует. Эту ошибку надо исправить.");
            }
        } else {
            switch (_price) {
                case "100":
                    iapType = IapTypes.IapGemsTypes.Gems100;
                    break;
                case "50":
                    iapType = IapTypes.IapGemsTypes.Gems50;
                    break;
                case "20":
                    iapType = IapTypes.IapGemsTypes.Gems20;
                    break;
                case "10":
                    iapType = IapTypes.IapGemsTypes.Gems10;
                    break;
                case "5":
                    iapType = IapTypes.IapGemsTypes.Gems5;
                    break;
                case "3":
                    iapType = IapTypes.IapGemsTypes.Gems3;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Данная цена отсутствует. Эту ошибку надо исправить.");
            }
        }

        return iapType;
    }
    /// <summary>
    /// Storage path of the pack's price entry, such as "storage/94/price" for sid 94.
    /// </summary>
    public string GetPath() {
        string path = "storage/" + sid + "/price";
        return path;
    }
    public string GetSid() {
        string itemSid = sid.ToString();
        return itemSid;
    }

    public string GetSidPath() {
        string sidPath = "storage/" + sid;
        return sidPath;
    }

    #endregion
    #endregion

    /// <summary>
    /// Возвращает факт того, что данный айтем в данный момент имеет бонус.
    /// </summary>
    public bool IsBonusLvlNow() {
        // Set by the latest CheckBonuses, which runs on enable and on each focus update.
        return this.bonusLevelNow;
    }

    /// <summary>
    /// Plays the click sound and passes this tile to IapManager as the IIapItem being bought.
    /// </summary>
    public void BuyIapWithReward() {
        SoundManager.Instance.PlaySingle("Click");
        IapManager.Instance.BuyIapWithReward(this);
    }

    /// <summary>
    /// Создает Debug-сообщения в консоль в режиме проверки работы кода IAP.
    /// </summary>
    public void CreateUnitTest() {
        // Logs the sid, paths and resolved IapType; an unmapped price makes this throw.
        string iapTypeName = isgems ? "Gems" : "Coins";

        DebugLogger.Log(this, "BankItemSpecial SID: " + GetSid(), LogColor.C4);
        DebugLogger.Log(this, "SidPath: " + GetSidPath(), LogColor.C1);
        DebugLogger.Log(this, "Path: " + GetPath(), LogColor.C2);
        DebugLogger.Log(this, GetIapType().IapName + " - IapType of BankItemSpecial (" + iapTypeName + ") with price: " + _price, LogColor.C3);
    }
}
