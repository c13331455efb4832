/*
 * A floating resource indicator next to a unit: an item sprite with a shadow and a "capacity/max"
 * label. Init does nothing when outSid is 0, or for unit sid "689" during the tutorial. Otherwise
 * it re-anchors the hand when the unit or its parent has changed, then fills in the sprites and
 * text. FixedUpdate counts showTime down from 2 seconds, and when it runs out MouseUp moves the
 * hand to (100, 100, 100).
 */
using UnityEngine;
using System;
using TMPro;

public class ResourceHand : Cloud
{
    public GameObject calledUnit;
    public int replaceID;

    private int needSid;
    private int needCount;
    private bool canPlant;

    [SerializeField] SpriteRenderer spriteShadow;
    [SerializeField] SpriteRenderer background;
    [SerializeField] SpriteRenderer spriteItem;
    [SerializeField] Sprite spriteItemIcon;
    [SerializeField] TextMeshPro text;

    float showTime;

    protected override void Start()
    {
    }

    public void Init(Unit unit, UnitRender unitrender, int capacity, int max_capacity, int outSid){

        if ( outSid == 0 )
        {
        }
        else if (UserController.instance.isTutorial && unit.sid.Equals("689"))
        {
        }
        else
        {   
            // True if unit's replace.id is not from this hand
            //  || the hand is in another unit's parent
            bool InitializeTransform = (this.replaceID != unit.replace.id)
                || (transform.parent != unit.transform.parent);

            // Re-anchoring happens only on a change, so repeated Init calls for the same unit only
            // refresh the content.
            if (InitializeTransform)
            {
                replaceID = unit.replace.id;
                calledUnit = unit.gameObject;

                this.transform.parent = unit.transform;

                // Low-effort patch of position and localScale after
                // parent_hand was changed and probably - unscaled
                this.transform.position += new Vector3(-0.75f, 0.5f);
                // The hand follows the parent's x-scale sign, so it mirrors with a flipped unit. A
                // parent scale x of -1 gives a local scale of (-0.75, 0.75, 1).
                float flipX = this.transform.parent.localScale.x
                    < 0.0f
                    ? -1.0f
                    : 1.0f;
                this.transform.localScale = new Vector3(0.75f * flipX, 0.75f, 1.0f);
                
                this.transform.parent = unit.transform.parent;
                this.transform.localPosition = unitrender.GetCenter();
                this.transform.localRotation = Quaternion.Euler(new Vector3(-20f, 0f, 0f));
                // After placing the hand at the render center with a -20 degree tilt, it is moved
                // under the unit's grandparent. Setting Transform.parent keeps the world pose.
                this.transform.parent = unit.transform.parent.parent;


            }

            Initialization(outSid.ToString(), capacity, max_capacity);
        }
    }

    public void Initialization(string sid, int capacity, int max_capacity)
    {
        showTime = 2f;

        background.color = Color.white;
        // The serialized spriteItem is replaced by this object's own SpriteRenderer.
        spriteItem = GetComponent<SpriteRenderer>();
        spriteItem.sprite = SpriteManager.instance.GetSprite(sid.ToString());
        spriteItemIcon = SpriteManager.instance.GetSprite(sid.ToString());  
            
        // If the sid has no sprite, only the label is hidden; the sprite renderers keep their
        // previous state.
        if (spriteItem.sprite != null)
        {
            background.enabled = true;
            spriteShadow.sprite = spriteItem.sprite;  
            spriteItem.enabled = true;
            spriteShadow.enabled = true;

            if (!text.enabled) text.enabled = true;
            text.text = capacity + "/" + max_capacity; 
            text.color = Color.white;

            text.GetComponent<Renderer>().sortingLayerName = spriteItem.sortingLayerName;
            // The label uses the item's sorting layer at two orders higher, so it draws over the
            // sprite.
            text.GetComponent<Renderer>().sortingOrder = spriteItem.sortingOrder + 2;

        }
        else
        {
            text.enabled = false;
        }
    }

    protected override void Resize(float scale)
    {
    }

    public void UpdateCapacity(int capacity, int max_capacity)
    {
        text.text = capacity + "/" + max_capacity;
            text.color = Color.white;
        
    }

    private void FixedUpdate()
    {
        if (showTime <= 0)
            return;

        // The hand hides in the step that would bring showTime to zero or below; with 0.02-second
        // steps from 2 seconds that is about 100 steps. Later steps return early until
        // Initialization resets the timer.
        if (showTime - Time.fixedDeltaTime <= 0)
            MouseUp();

        showTime -= Time.fixedDeltaTime;
    }

    public override void MouseUp()
    {
        // The hand is moved away instead of being deactivated.
        transform.position = Vector3.one * 100f;
    }
}
