/*
 * Converts screen positions to a UI space in which the screen height spans 720 units, applying the
 * same factor to both axes. The factor is computed on the first call from screenheight, or from
 * Screen.height if screenheight is still zero. MousePositionUI returns the scaled position of the
 * tracked touch, or a zero vector when there is none.
 */
using UnityEngine;


public static class InputScreenUI
{

private static bool firststart = false;
private static Touch _touch;
private static float xMultiplier = 1f;
private static float yMultiplier = 1f;
private static int _touchFingerId = -1;

public static float screenheight = 0f;

private static void FirstStart()
    {
    if (screenheight == 0f)
        {
        screenheight = Screen.height;
        }

    // For a screen height of 1080 the factor is 720/1080 ≈ 0.667, so the point (540, 540) becomes
    // (360, 360).
    xMultiplier = 720f / screenheight;
    yMultiplier = 720f / screenheight;

    firststart = true;
    }

public static Vector2 MousePositionUI()
    {
    if (!firststart)
        {
        FirstStart();
        }
        Vector2 returning;
    returning = new Vector2();
    if (TouchPosition())
        {
        returning = new Vector2(_touch.position.x * xMultiplier, _touch.position.y * yMultiplier);
        }
    return returning;
    }



/// <summary>
/// Remembers the finger id of the first touch seen. If touch 0 later belongs to another finger, the
/// stored id is reset and the method returns false, so the next call adopts the new finger.
/// </summary>
private static bool TouchPosition()
    {
    if (Input.touchCount > 0)
        {
        _touch = Input.GetTouch(0);

        if (_touchFingerId == -1)
            {
            _touchFingerId = _touch.fingerId;
            }

        if (_touchFingerId == _touch.fingerId) 
        {
            return true;
        }
        
        _touchFingerId = -1;

        return false;
        }
    return false;
    }


public static Vector2 PositionUI(Vector3 inputvector)
    {
    if (!firststart)
        {
        FirstStart();
        }

    Vector2 re = new Vector2(inputvector.x * xMultiplier, inputvector.y * yMultiplier);

    return re;
    }



}
