/*
 * Looks up animation settings by curve type, falling back to the Default entry. It returns null
 * when neither the requested type nor Default is present.
 */
using System.Linq;
using UnityEngine;

public class AnimationCurvesModel : ScriptableObject
{
    [SerializeField]
    private AnimationData[] animationCurves;

    public AnimationData GetAnimationData(CurveType type)
    {
        // When several entries share a type, the first one in array order wins.
        var result = animationCurves.FirstOrDefault(treasureCurve => treasureCurve.type == type) ??
                     animationCurves.FirstOrDefault(treasureCurve => treasureCurve.type == CurveType.Default);

        return result;
    }
}

[System.Serializable]
public class AnimationData
{
    public AnimationCurve curve;
    public CurveType type;
    public TreasureDropSide dropSide;
    public Vector2 targerXRange;
    public float lifetime;
    public float force;
    public float delay;
    public bool haveBorders;
}
