using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

/// <summary>
/// Swipes page by page over the grid's children. Call InitializeScroll, then UpdatePages, then
/// SetToDefault before input arrives.
/// </summary>
public class SharpScroll : MonoBehaviour
{
    #region Variables

    public UIGrid grid;
    protected UIScrollView scroll;

    /// For swipe (not mooving in one direction)
    protected float time;

    /// Mouse pressed position
    protected Vector3 tempPos;
    protected bool is_initialized;

    protected LinkedList<Transform> items;
    protected LinkedListNode<Transform> curr_item;

    public enum ScrollDirection { Previous, Next }

    #endregion

    #region Events

    public Action<ScrollDirection> OnScrollAction;    

    #endregion

    #region Properties

    public int Index { get; protected set; }
    public bool IsInitialized { get { return is_initialized; } private set { is_initialized = value; } }
    public LinkedListNode<Transform> ActiveNode { get { return curr_item; } }

    #endregion

    #region Methods

    public virtual void InitializeScroll()
    {
        Index = 0;

        scroll = GetComponent<UIScrollView>();

        if (scroll == null) throw new System.Exception("SharpScroll: couldn't find \"UIScrollView\" component!");

        // Without a drag effect, the position is set only by centering on a child.
        scroll.dragEffect = UIScrollView.DragEffect.None;
        // Keeps curr_item in step with the child centering settles on. Find returns null if that
        // child is not in items.
        scroll.centerOnChild.onCenter += (GameObject centeredObject) =>
        {
            curr_item = items.Find(scroll.centerOnChild.centeredObject.transform);
        };

        scroll.onPress += onPressHandler;

        IsInitialized = true;
    }

    /// <summary>
    /// Set scroll to default position
    /// </summary>
    public void SetToDefault()
    {
        // Set default position
        curr_item = items.First;

        if(scroll.centerOnChild != null && curr_item != null)
        {
            scroll.centerOnChild.CenterOn(curr_item.Value);
        }
    }

    /// <summary>
    /// Update list of pages
    /// </summary>
    public virtual void UpdatePages()
    {
        items = new LinkedList<Transform>();

        foreach(Transform go in grid.transform)
        {
            items.AddLast(go);
            go.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Add the direction which was detect in the "OnPress" inside
    /// </summary>
    protected virtual void ScrollInput()
    {
        float dx = Input.mousePosition.x - tempPos.x;

        // Moves under 40 pixels are ignored. Dragging left gives a negative dx, which means Next.
        if (Mathf.Abs(dx) < 40) return;

        ScrollDirection direction = dx < 0 ? ScrollDirection.Next : ScrollDirection.Previous;

        TryScrollPage(direction);
    }

    /// <summary>
    /// Scroll to next item. Target: buttons, because calling from there
    /// </summary>
    public void ScrollManual(ScrollDirection direction)
    {
        TryScrollPage(direction);
    }

    /// <summary>
    /// Scroll to next item but with no result check
    /// </summary>
    protected virtual void TryScrollPage(ScrollDirection direction)
    {
        // Index and curr_item move together. At either end nothing moves and OnScrollAction is not
        // raised. curr_item must not be null.
        if (direction.Equals(ScrollDirection.Next) && curr_item.Next != null)
        {
            curr_item = curr_item.Next;
            Index++;

            if (OnScrollAction != null) OnScrollAction(direction);
        }
        else if (direction.Equals(ScrollDirection.Previous) && curr_item.Previous != null)
        {
            curr_item = curr_item.Previous;
            Index--;

            if (OnScrollAction != null) OnScrollAction(direction);
        }
    }


    #endregion

    #region Handlers

    protected virtual void onPressHandler(bool pressed)
    {
        if (pressed)
        {
            // Start sample time
            time = 0;

            tempPos = Input.mousePosition;
            // Started by name so that StopCoroutine with the same string can stop it on release.
            StartCoroutine("sampletime");
        }
        else
        {

            StopCoroutine("sampletime");

            // Protect error time in repeat callback
            if (time == 0) return;


            // A release within 0.5 s counts as a swipe and steps one page. A longer hold snaps
            // back to the nearest child.
            if (time < 0.5f)
            {
                ScrollInput(); // If left / right, scroll
                scroll.centerOnChild.CenterOn(curr_item.Value);
            }
            else
            {
                scroll.centerOnChild.Recenter();
            }
        }
    }

    /// <summary>
    /// Sample the time for swipe control
    /// </summary>
    private IEnumerator sampletime()
    {
        // Counts until the release handler stops it.
        while (true)
        {
            time += Time.deltaTime;
            yield return null;
        }
    }

    #endregion
}
