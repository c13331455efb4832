/*
 * A Cloud-derived sprite that shows a material reward above a Unit, identified by sid and count.
 * Initialization takes the sprite from SpriteManager by sid, switches the particle effect, starts
 * PunchPosition, and hides the sprite in a friend's world. A click is passed on to the owning
 * unit, and Take gives the reward to Treasures.InstantiateBonus before destroying the object.
 * StartTween plays a puff, moves the sprite into camera space and flies it toward the top panel's
 * slot for its sid, while FlyAway sends it sideways past point.
 */
using UnityEngine;
using System.Collections;
using SaveManagerNamespace;
using System.Collections.Generic;

public class MaterialSample : Cloud
{
    public int sid;
    public int count;

    Vector3 point;
    RaycastHit hit;
    Ray ray;

    Vector3[] path;
    Vector3 itemScale;

    Transform cam;

    /// <summary>
    /// Cached in Start; FlyAway and StartTween read it, so they depend on Start having run.
    /// </summary>
    Transform thisTransform;
    Unit parentUnit;
    public bool turnOn = true;

    #region Init Functions

    protected override void Start()
    {
        base.Start();

        thisTransform = transform;

        cam = Camera.main.transform;

    }

    public void Initialization(Unit unit, string formulaId, int leftTime, bool playParticle = true)
    {
        parentUnit = unit;

        GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(sid.ToString());

        partycles.gameObject.SetActive(playParticle);

        StartCoroutine(PunchPosition());
        if (WorldManager.instance.IsFriendWorld)
        {
            this.SetVisible(false);
        }
    }
    public void EnableParticle()
    {
        partycles.gameObject.SetActive(true);
    }
    #endregion

    public void ChangeSprite(string sidnew)
    {
        GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(sidnew);
    }

    #region Cloud Functions

    public override void MouseUp()
    {
        Debug.Log("MouseUp");

        // In replace mode, clicks on the material are ignored.
        if (App.instance.replaceMode)
        {
            return;
        }

        // The unit is found among the children of this object's parent at click time, not taken
        // from the parentUnit field set in Initialization.
        Unit parentUnit = transform.parent.GetComponentInChildren<Unit>();

        RaycastThrow.Instance.pickedUnit = parentUnit.gameObject;

        parentUnit.Clicked();
    }

    public void Take()
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        dict.Add(sid, count);

        // The bonus coroutine runs on Treasures rather than here because this object is destroyed
        // on the next line, which would stop any coroutine it owned.
        Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(dict, transform.position, true, 1));
        Destroy(gameObject);
    }
    public void Take(Dictionary<int, int> sidAndCount)
    {
        Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(sidAndCount, transform.position, true, 1));
        Destroy(gameObject);
    }

    /// <summary>
    /// Pushes point 3 units further out on the side of its x sign (2 becomes 5, -1 becomes -4, 0
    /// becomes -3), then moves along a three-point path through a random middle point between the
    /// current position and the target, calling Destroy when the move completes.
    /// </summary>
    public override void FlyAway()
    {
        if (point.x > 0)
        {
            point.x += 3;
        }
        else
        {
            point.x -= 3;
        }

        path = new Vector3[] { 
            new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
            new Vector3(Random.Range(thisTransform.localPosition.x, point.x), Random.Range(thisTransform.localPosition.y, point.y), thisTransform.localPosition.z),
            new Vector3(point.x, point.y, point.z)
        };

        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 1));
    }

    /// <summary>
    /// Energy materials and materials on "tree" units get an extra 0.9 factor; every other material
    /// uses the camera scale unchanged.
    /// </summary>
    protected override void Resize(float scale)
    {
        if (sid == Sid.Energy)
        {
            SelfResize(scale * 0.9f);
            return;
        }

        if (transform.parent.GetComponent<Unit>().type == "tree")
        {
            SelfResize(scale * 0.9f);
        }
        else
        {
            SelfResize(scale);
        }
    }

    private void SelfResize(float scale)
    {
        // The combined factor is 0.75 * 0.9 * 0.85 = 0.57375, so a tree material at camera scale 1
        // ends at 0.9 * 0.57375 = 0.516375. The sign keeps any horizontal flip.
        scale = scale * 0.75f * 0.9f * 0.85f;
        Vector3 myScale = new Vector3(1f * Mathf.Sign(transform.localScale.x), 1f, 1f);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", myScale * scale, "time", 0.5f));

        if (partycles != null)
        {
            partycles.startSize = 3.5f * scale;
        }
    }

    #endregion

    IEnumerator StartTween()
    {
        // Stops following camera zoom so Resize does not fight the scale tween below.
        CameraScale.OnCamera -= new CameraScale.cameraDelegate(Resize);
        SubscribeOnInterface();

        GameObject magicPuff = Instantiate(ParticleManager.instance.GetParticle(ParticleType.Misc), Vector3.zero, Quaternion.identity);

        magicPuff.transform.parent = transform;
        magicPuff.transform.localPosition = Vector3.zero;

        ParticleSystem[] partSyst = magicPuff.GetComponentsInChildren<ParticleSystem>();

        string sortingLayerName = transform.GetComponent<SpriteRenderer>().sortingLayerName;
        int sortingOrder = transform.GetComponent<SpriteRenderer>().sortingOrder;

        foreach (ParticleSystem ps in partSyst)
        {
            ps.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
            // The puff uses this sprite's sorting layer and draws five orders behind it.
            ps.GetComponent<Renderer>().sortingOrder = sortingOrder - 5;
        }

        partSyst = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem ps in partSyst)
        {
            ps.GetComponent<Renderer>().sortingLayerName = "Cloud";
        }

        GetComponent<SpriteRenderer>().sortingLayerName = "Cloud";

        yield return new WaitForSeconds(0.5f);

        // The top panel's screen position for this sid is cast onto the "World" layer; if the ray
        // hits nothing, point keeps its previous value.
        Vector2 temp = TopPanelUI.instance.GetPixelPosition(sid);

        ray = Camera.main.ScreenPointToRay(temp);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, (1 << LayerMask.NameToLayer("World"))))
        {

            point = hit.point;
        }

        // A temporary object is placed at the hit point and parented to the camera so that its
        // local position gives the target in the same camera space the sprite now moves in.
        GameObject go = new GameObject();
        go = Instantiate(go, point, Quaternion.identity);

        cam = Camera.main.transform;

        thisTransform.parent = cam;

        go.transform.parent = cam;
        point = go.transform.localPosition;
        itemScale = Vector3.one;

        // The size is chosen by camera distance: z = 5 gives 0.7, z = 8 gives 0.9, and z = 10
        // gives 1.25.
        float scaleZ = Mathf.Abs(cam.transform.localPosition.z);

        if (scaleZ < 7)
        {
            itemScale *= 0.7f;
        }
        else if (scaleZ >= 7 && scaleZ < 9)
        {
            itemScale *= 0.9f;
        }
        else if (scaleZ >= 9)
        {
            itemScale *= 1.25f;
        }

        Destroy(go);

        path = new Vector3[] { 
            new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
            new Vector3(Random.Range(thisTransform.localPosition.x, point.x - 1f), Random.Range(thisTransform.localPosition.y, point.y - 1f), thisTransform.localPosition.z),
            new Vector3(point.x, point.y, point.z)
        };

		SoundManager.Instance.PlaySingle("MaterialFly");

        iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "time", 2));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", itemScale, "time", 4));
        // The object is destroyed when the 2-second move ends, so the 4-second scale tween is cut
        // off before it finishes.
        Destroy(gameObject, 2);
       
    }

    /// <summary>
    /// Energy materials become visible or hidden only while turnOn is set; every other material
    /// always follows the request.
    /// </summary>
    public override void SetVisible(bool isVisible)
    {
        if (sid == Sid.Energy)
        {
            if (turnOn)
                base.SetVisible(isVisible);
        }
        else
        {
            base.SetVisible(isVisible);
        }
        
    }

    /// <summary>
    /// Places the material at the bottom-centre point that Cloud.getTopOfSprite computes from the
    /// parent's sprite.
    /// </summary>
    public void SetPos(GameObject parent)
    {
        Vector3 pos = Cloud.getTopOfSprite(parent, gameObject, CloudPos.BOTTOMCENTER);
        transform.localPosition = pos;
    }
}
