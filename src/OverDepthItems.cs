/*
 * Keeps a single overlay container active while spawned items live under it. After the most
 * recently reported item is gone and the container has no children left, it hides the container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OverDepthItems : MonoBehaviour
{
    private static OverDepthItems _instance;
    GameObject existingItem;

    OverDepthItems() { }

    public static OverDepthItems instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<OverDepthItems>();
            }
            return _instance;
        }
    }

    public void SetActive(bool state)
    {
        this.gameObject.SetActive(state);
    }

    void Awake()
    {
        // Awake sets the static instance directly, so the instance getter's FindObjectOfType
        // lookup only runs if it is used before this object wakes.
        _instance = this;
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// The first call starts a watcher coroutine. Later calls made while an item is still alive
    /// only swap the tracked object, so the same watcher keeps waiting for the newest item.
    /// </summary>
    public void LastObjectSpawned(GameObject go)
    {
        if (existingItem == null)
        {
            existingItem = go;
            StartCoroutine(CheckIfObjectPresentInHierarchy(go));
        }
        else
        {
            existingItem = go;
        }
    }

    public IEnumerator CheckIfObjectPresentInHierarchy(GameObject go)
    {
        // Unity's null check is also true for a destroyed object, so the loop polls every half
        // second until the tracked item is destroyed.
        while (existingItem != null)
        {
            yield return new WaitForSeconds(0.5f);
        }
        CheckIfSomethingExistsInObject();
    }

    void CheckIfSomethingExistsInObject()
    {
        List<GameObject> childrens = new List<GameObject>();
        foreach (Transform child in transform)
        {
            childrens.Add(child.gameObject);
        }
        // The container is hidden only when it has no children at all. If other items remain, it
        // stays active.
        if (childrens.Count == 0) this.gameObject.SetActive(false);
    }

    public bool CheckIfOverdepthContaints()
    {
        if (this.transform.childCount > 0) return true;
        return false;
    }
}
