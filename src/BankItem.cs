/*
 * Runs one coin or gem pack tile in the bank window and acts as the IIapItem handed to the
 * purchase code. Initialize reads the pack from StorageManager's lists, fills the labels and
 * preview sprite, and caches the price, count, bonus amount and sid. Every other member reads that
 * cached state, so Initialize must run before they are used. OnEnable redraws the bonus view and
 * subscribes ChooseFocus to the static BankWindow.OnFocusUpdate event, and OnDisable removes it,
 * so an enabled tile keeps exactly one subscription. The IIapItem methods turn the cached price
 * text into an IapType and the sid into storage paths for IapManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomLogger;
using IAPSystem;
using IapTypes = IAPSystem.IapTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BankItem : MonoBehaviour, IIapItem {
	public TextMeshProUGUI titleLabel;
	public TextMeshProUGUI priceLabel;
	public TextMeshProUGUI countLabel;
	public Image sprite;
	public Image currencySprite;
	public Image buttonSprite;
	public GameObject purpleStar;
	public GameObject yellowStar;

	public GameObject oldCurrencyContent;
	public TextMeshProUGUI oldCurrencyLabel;
	public Image oldCurrencySprite;

	public GameObject currencyObj;
	public GameObject bestDeal;
	public TextMeshProUGUI usersChoice;

	public Sprite yellow_crystals;
	public Sprite yellow_coin;

	private Dictionary<string, string> _outs;
	/// <summary>
	/// Text form of the pack's socialprice; GetIapType matches this exact text, so it must read
	/// like "5" or "100" for the purchase to resolve.
	/// </summary>
	public string _price;

	/// <summary>
	/// Storage id of the pack, taken from the data in Initialize; it feeds the title, preview
	/// sprite, storage paths and the best deal and user choice checks.
	/// </summary>
	private int sid;

    private int count;
    /// <summary>
    /// Bonus amount added on top of count while the bank window shows bonuses.
    /// </summary>
    private int extraCount;

    private bool bonusLevelNow;
    /// <summary>
    /// Set by ChooseFocus to true only when the window's focused currency matches this tile's
    /// currency.
    /// </summary>
    private bool play;

    private bool isgems;

    /// <summary>
    /// Cached parent window; CheckBonuses looks it up again if it is still null, because OnEnable
    /// can run before Initialize has cached it.
    /// </summary>
    private BankWindow bankWindow;

    /// <summary>
    /// With _isgems false, id indexes StorageManager.storagelist.coins and the coin icon is used;
    /// with true it indexes reals and the crystal icon, so the same id selects a different pack in
    /// each list.
    /// </summary>
    public void Initialize(int id, bool _isgems) {
        isgems = _isgems;
        bestDeal.SetActive(false);

        StorageList.RealsData data;
        if ( !isgems ) {
            currencySprite.sprite = yellow_coin;
            data = StorageManager.storagelist.coins[id];
        } else {
            currencySprite.sprite = yellow_crystals;
            data = StorageManager.storagelist.reals[id];
        }

        // ToString of socialprice; a price whose text is not one of GetIapType's cases makes
        // GetIapType throw later.
        _price = data.socialprice.ToString();
        count = data.price;

        extraCount = data.extra;

        sid = data.Id;


        titleLabel.text = StorageManager.GetSidTitle(sid);
        // In uGUI the last sibling is drawn last, so this keeps the title on top of the other
        // children of its parent.
        titleLabel.transform.SetAsLastSibling();

        float localprice = data.socialprice - 0.01f;
        priceLabel.text = "$" + localprice;

        sprite.sprite = SpriteManager.instance.GetShopSpriteByName(StorageManager.GetSid(sid).preview);
        sprite.preserveAspect = true;

        // Сумма IAP на кнопке
        priceLabel.text = this.GetSimpleCostPrice();

        // Needs a BankWindow among the parents; CheckBonuses reads its showBonus flag and would
        // throw if none exists.
        bankWindow = GetComponentInParent<BankWindow>();
	}

    /// <summary>
    /// Draws the count label from the cached count and extraCount and sets bonusLevelNow. Example:
    /// with showBonus on, count 100 and extra 20, the old amount row shows 100 with the same
    /// currency icon and the count label shows 120. With extra 0, or with bonuses off, only 100 is
    /// shown.
    /// </summary>
    private void CheckBonuses()
    {

        if (bankWindow == null) {
            bankWindow = GetComponentInParent<BankWindow>();
        }

        if (bankWindow.showBonus)
        {
            bonusLevelNow = true;
            string bonusText = string.Empty;
            Vector3 starPosition = Vector3.zero;

            if (isgems)
            {
                bonusText = "+[FF76D6FF]";
                starPosition = new Vector3(32.7f, 0.82f, 0f);
            }
            else
            {
                bonusText = "+[F9F480FF]";
                starPosition = new Vector3(0f, 0.82f, 0f);
            }

            if (extraCount > 0)
            {
                oldCurrencyContent.SetActive(true);
                oldCurrencySprite.sprite = currencySprite.sprite;
                oldCurrencyLabel.text = count.ToString();
                countLabel.text = (count + extraCount).ToString();
            }
            else
            {
                oldCurrencyContent.SetActive(false);
                countLabel.text = count.ToString();
            }
        }
        else
        {
            oldCurrencyContent.SetActive(false);
            countLabel.text = count.ToString();
            bonusLevelNow = false;
        }

        // Both checks can only switch the badge on; Initialize is where it is switched off again.
        if (sid == 97 || sid == 91) { // Самая дорогая покупка в своей категории
            bestDeal.SetActive(true);
            usersChoice.text = "Best deal!";
        }
        if (sid == 94 || sid == 88) { // Популярный выбор игроков
            bestDeal.SetActive(true);
            usersChoice.text = "User choice!";
        }
            
	}


	/// <summary>
	/// CheckBonuses runs first so the labels match the window's bonus state before any focus event
	/// arrives.
	/// </summary>
	void OnEnable() {
        CheckBonuses();
        BankWindow.OnFocusUpdate += ChooseFocus;
		StartCoroutine("ChooseStarVariant");
    }

	IEnumerator ChooseStarVariant() {
		yield return new WaitForSeconds(0.2f);
	}

    /// <summary>
    /// Redraws the bonus view on every focus change, then sets play. A gem tile plays when rubies
    /// is true and a coin tile when it is false, so only the tiles of the focused currency are
    /// marked.
    /// </summary>
    void ChooseFocus(bool rubies) {
        CheckBonuses();

        if(isgems) {
            if(rubies) {
                play = true;
            } else {
                play = false;
            }
        } else {   
            if(rubies) {
                play = false;
            } else {
                play = true;
            }
        }
    }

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
	/// Removes the handler added in OnEnable so a disabled or destroyed tile no longer receives the
	/// static event.
	/// </summary>
	void OnDisable() {
        BankWindow.OnFocusUpdate -= ChooseFocus;
	}

    #region Реализация интефрейса IIapItem

    /// <summary>
    /// Picks the store product from the cached price text, using the coin table or the gem table by
    /// isgems. For example a gem tile with price "20" returns Gems20. Any text not listed in the
    /// chosen table throws ArgumentOutOfRangeException instead of returning a default.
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
                case "1":
                    iapType = IapTypes.IapCoinsTypes.Coins2;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("{0} цена отсутствует. Эту ошибку надо исправить.", _price);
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
                    throw new ArgumentOutOfRangeException("{0} цена отсутствует. Эту ошибку надо исправить.", _price);
            }
        }

        return iapType;
    }

    /// <summary>
    /// For sid 97 this gives "storage/97/price"; GetSidPath gives the same path without the last
    /// segment.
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

    /// <summary>
    /// Возвращает факт того, что данный айтем в данный момент имеет бонус.
    /// </summary>
    public bool IsBonusLvlNow() {
        // Reflects the most recent CheckBonuses call, made on enable and on each focus update.
        return this.bonusLevelNow;
    }

    /// <summary>
    /// Plays the click sound, then hands this tile to IapManager, which can read the price type,
    /// sid and paths through the IIapItem methods.
    /// </summary>
    public void BuyIapWithReward() {
        SoundManager.Instance.PlaySingle("Click");
        IapManager.Instance.BuyIapWithReward(this);
	}

    /// <summary>
    /// Создает Debug-сообщения в консоль в режиме проверки работы кода IAP.
    /// </summary>
    public void CreateUnitTest() {
        // Logs the sid, both paths and the resolved IapType; GetIapType throws here as well for a
        // price it cannot map.
        string iapTypeName = isgems ? "Gems" : "Coins";

        DebugLogger.Log(this, "BankItem SID: " + GetSid(), LogColor.C3);
        DebugLogger.Log(this, "SidPath: " + GetSidPath(), LogColor.C4);
        DebugLogger.Log(this, "Path: " + GetPath(), LogColor.C5);
        DebugLogger.Log(this, GetIapType().IapName + " - IapType of BankItem (" + iapTypeName + ") with price: " + _price, LogColor.C6);
    }
}
