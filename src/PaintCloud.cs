/*
 * Tints the sprite with the colour IslandMarkup maps to the zone of this unit's grid cell, and
 * logs any failure instead of throwing. The component destroys itself at Start; mark repeats the
 * tint every frame.
 */
using UnityEngine;
using System.Collections;

public class PaintCloud : MonoBehaviour {
    private IslandMarkup islMark;
    private Replace replace;
    private SpriteRenderer rend;

    // Use this for initialization
    void Start () {
        Destroy(this);
    }

    void setColor()
    {
        try
        {
            var posInGrid = replace.positionInGrid;
            int cellZoneID = replace.unitIsland.grid[(int)posInGrid.x, (int)posInGrid.y].zoneId;
            var color = islMark.IDColor[cellZoneID];
            // Alpha is forced to 1, so the sprite stays opaque whatever colour is stored.
            color.a = 1;
            rend.color = color;
        } catch (System.Exception e)
        {
            Debug.LogError("PaintCloud: " + e.Message);
        }
    }

    IEnumerator mark()
    {
        while(true)
        {
            setColor();
            yield return null;
        }
    }
}
