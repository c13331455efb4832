using UnityEngine;

/// <summary>
/// A help arrow on an NGUI button: it stands on the "dir" side of its parent, points at it and
/// bobs toward it, with an optional "text" beside it.
/// </summary>
public class ArrowUITip : Tip
{
    /// <summary>
    /// The side of the target the tip stands on.
    /// </summary>
    public enum Direction
    {
        Left,
        Top,
        Right,
        Bottom
    }

    public Direction direction;
    /// <summary>
    /// The arrow's picture, drawn pointing left; it is turned to point at the target.
    /// </summary>
    public Transform arrow;
    public UILabel label;

    public override void Initialize(params object[] args)
    {
        base.Initialize(args);
        if (hash.ContainsKey("dir"))
        {
            direction = (Direction)hash["dir"];
        }
        if (label != null)
        {
            string text = hash.ContainsKey("text") ? hash["text"] as string : null;
            NGUITools.SetActive(label.gameObject, !string.IsNullOrEmpty(text));
            label.text = text ?? string.Empty;
        }

        // Half the target's size away from its centre, on the chosen side.
        Vector2 side = Side(direction);
        transform.localPosition = new Vector3(side.x * parentSize.x / 2f, side.y * parentSize.y / 2f, 0f);
        Transform picture = arrow != null ? arrow : transform;
        picture.localEulerAngles = new Vector3(0f, 0f, Angle(direction));
        iTween.PunchPosition(gameObject, iTween.Hash("x", -side.x * 10f, "y", -side.y * 10f, "looptype", iTween.LoopType.loop, "time", 3f));
    }

    /// <summary>
    /// The unit vector from the target's centre toward the side.
    /// </summary>
    public static Vector2 Side(Direction dir)
    {
        switch (dir)
        {
            case Direction.Left: return Vector2.left;
            case Direction.Top: return Vector2.up;
            case Direction.Right: return Vector2.right;
            default: return Vector2.down;
        }
    }

    /// <summary>
    /// The turn of a left-pointing picture so that it points from that side at the target.
    /// </summary>
    public static float Angle(Direction dir)
    {
        switch (dir)
        {
            case Direction.Left: return 180f;
            case Direction.Top: return 90f;
            case Direction.Right: return 0f;
            default: return 270f;
        }
    }
}
