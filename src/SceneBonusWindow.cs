/*
 * Reveals a list of bonus items one at a time with scaling, spinning and particle animations, then
 * closes itself. OpenWindow takes the list from "bonus". Init spawns the particle prefab and
 * starts StartTweens, which runs the sequence for each sid. Before each item,
 * SetObjectToStartPosition removes leftover tweens and restores the start positions captured in
 * Awake. ChooseSprite maps a sid through StoneBonusItems to a sprite loaded from Resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneBonusWindow : Window
{
    public UI2DSprite mainItem;
    public UILabel itemLabel;
    private int itemsCount;

    public GameObject container;
    public GameObject blessShine;

    public ParticleSystem stars;
    public ParticleSystem sparks;
    public ParticleSystem trails;
	public GameObject _sceneBonusParticle;
    GameObject sceneParticles;

    /// <summary>
    /// World positions captured in Awake, before any tween moves the objects.
    /// </summary>
    Vector3 startItemPosition;
    Vector3 startLabelPosition;
    Vector3 startShinePosition;

    StoneBonusItems _iteml;

   

    // Use this for initialization
    void Awake()
    {
        startLabelPosition = itemLabel.transform.position;
        startItemPosition = mainItem.transform.position;
        startShinePosition = blessShine.transform.position;
       
    }

    public void Init(List<int> bonuses)
    {
        sceneParticles = NGUITools.AddChild(gameObject, _sceneBonusParticle);
        sceneParticles.transform.localPosition = Vector3.zero;
        sceneParticles.transform.localScale = Vector3.one;
        // The particle prefab must have at least three children, in the order stars, sparks,
        // trails.
        stars = sceneParticles.transform.GetChild(0).GetComponent<ParticleSystem>();
        sparks = sceneParticles.transform.GetChild(1).GetComponent<ParticleSystem>();
        trails = sceneParticles.transform.GetChild(2).GetComponent<ParticleSystem>();
        StartCoroutine(StartTweens(bonuses));
    }

    /// <summary>
    /// Each item takes 0.45 + 0.2 + 0.45 + 2 + 1 = 4.1 s of waits. The last tweens are still
    /// running when the next item resets them.
    /// </summary>
    public IEnumerator StartTweens(List<int> bonuses)
    {
        foreach (var sid in bonuses)
        {
            SetObjectToStartPosition();
            SoundManager.Instance.PlaySingle("ItemWow");
            yield return new WaitForSeconds(0.45f);

            mainItem.sprite2D = ChooseSprite(sid);
            // The title is read straight from Lang.localeDictionary under "storage:<sid>:title".
            itemLabel.text = Lang.localeDictionary["storage:" + sid  + ":title"];

            iTween.ScaleTo(blessShine, iTween.Hash("scale", Vector3.one, "time", 0.7));

            stars.Play();
            trails.Play();
            sparks.Play();

            yield return new WaitForSeconds(0.2f);
            iTween.ScaleTo(itemLabel.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1));
            iTween.ScaleTo(mainItem.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1));


            yield return new WaitForSeconds(0.45f);

            // The shine keeps spinning in a loop until the next reset or the close removes its
            // tween.
            iTween.RotateBy(blessShine, iTween.Hash("z", 1f, "time", 8f, "easetype", "linear", "looptype", iTween.LoopType.loop));
            yield return new WaitForSeconds(2f);
            // The label flies up to y 600 while the container shrinks to zero and spins over 2 s.
            // Only 1 s passes before the next item resets everything.
            iTween.MoveTo(itemLabel.gameObject, iTween.Hash("y", 600f, "movetopath", false, "time", 0.7f, "easetype", iTween.EaseType.easeInQuart));
            iTween.ScaleTo(container, iTween.Hash("scale", Vector3.zero, "time", 2));
            iTween.RotateBy(container, iTween.Hash("z", 1f, "time", 2f, "easetype", "linear", "looptype", iTween.LoopType.loop));
            yield return new WaitForSeconds(1f);
        }
        
        // After the last item the particles are destroyed and the window closes, so an empty list
        // closes almost at once.
        Destroy(sceneParticles);
        CloseWindow(false);

    }

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
        // "bonus" must hold a List<int>, because the as-cast gives null for anything else.
        var bonuses = contentParams["bonus"] as List<int>;

        Init(bonuses);
        
	}

    void SetObjectToStartPosition()
    {
        DeleteItweensOnObject(mainItem.gameObject);
        DeleteItweensOnObject(blessShine);
        DeleteItweensOnObject(itemLabel.gameObject);
        DeleteItweensOnObject(container);

        // Undoes the previous item's shrink and spin before the new item scales in from zero.
        container.transform.localScale = Vector3.one;
        container.transform.localRotation = Quaternion.identity;

        mainItem.transform.rotation = Quaternion.identity;
        mainItem.transform.localScale = Vector3.zero;
        mainItem.transform.position = startItemPosition;

        itemLabel.transform.localScale = Vector3.zero;
        itemLabel.transform.position = startLabelPosition;

        blessShine.transform.localScale = Vector3.zero;
        blessShine.transform.position = startShinePosition;
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
    }

    /// <summary>
    /// Removes every iTween component on the target, so a new tween does not compete with an old
    /// one on the same object.
    /// </summary>
    void DeleteItweensOnObject(GameObject target)
    {
        foreach (var component in target.GetComponents<Component>())
        {
            if (component is iTween)
            {
                Destroy(component);
            }
        }
    }

   
    /// <summary>
    /// Sids without a case get a null sprite, leaving the item image empty.
    /// </summary>
    public Sprite ChooseSprite(int sid)
    {
        Sprite image=null;

        _iteml = (StoneBonusItems)sid;

        switch (_iteml)
        {
            case StoneBonusItems.Astrolabe:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/astrolabe"));
                break;
            case StoneBonusItems.Backpack:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/Backpack"));
                break;
            case StoneBonusItems.Compass:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/Compass"));
                break;
            case StoneBonusItems.Diary:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/Diary"));
                break;
            case StoneBonusItems.Gearwheels:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/gearwheels"));
                break;
            case StoneBonusItems.Screwdriver:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/screwdriver"));
                break;
            case StoneBonusItems.Torch:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/Torch"));
                break;
            case StoneBonusItems.Map:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/Map"));
                break;
            case StoneBonusItems.TubeLense:
                image = (Resources.Load<Sprite>("BigSprites/StoryItems/tube_lense"));
                break;
            default:
                image = null;
                break;
        }
        
        return image;
    }
}
