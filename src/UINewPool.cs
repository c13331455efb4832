/*
 * Keeps a fixed number of clones of one prefab under a parent and rotates them like a ring for
 * recycled UI lists. CreatePool must run first; it names each clone with an _index suffix, which
 * ResetElementsOrder later uses to restore creation order. UpdateFirstElement moves the head to
 * the tail and UpdateLastElement the tail to the head, keeping array order and sibling order
 * matched and refreshing the cached first and last objects.
 */
using System;
using System.Linq;
using UnityEngine;

public class UINewPool : MonoBehaviour
{
	[SerializeField]
	protected MonoBehaviour PooledObject;

	private MonoBehaviour [] _pooledObjects;

	private MonoBehaviour _firstObject;

	private MonoBehaviour _lastObject;

	[SerializeField]
	protected int _count = 10;

	public int Count
	{
		get
		{
			return this._count;
		}
	}

	public T GetFirst<T>() where T : MonoBehaviour
	{
		return this._firstObject as T;
	}

	public T GetLast<T>() where T : MonoBehaviour
	{
		return this._lastObject as T;
	}

	public T[] GetPooledObjects<T>() where T : MonoBehaviour
	{
		return this._pooledObjects.Cast<T>().ToArray<T>();
	}

	public MonoBehaviour this[int i]
	{
		get
		{
			return this._pooledObjects[i];
		}
	}

	public void CreatePool<T>(GameObject parentTransform) where T : MonoBehaviour
	{
		// Replaces any earlier array; clones made by a previous call remain under their parent.
		this._pooledObjects = new MonoBehaviour[this.Count];
		for (int i = 0; i < this.Count; i++)
		{
			GameObject gameObject = NGUITools.AddChild(parentTransform, this.PooledObject.gameObject);
			gameObject.name = this.PooledObject.gameObject.name + "_" + i;
			this._pooledObjects[i] = gameObject.GetComponent<T>();
		}
	}

	public void ResetElementsOrder()
	{
		MonoBehaviour[] array = new MonoBehaviour[this.Count];
		for (int i = 0; i < array.Length; i++)
		{
			// Each clone's name ends in _i from CreatePool, so First finds clone i, which is then
			// moved to sibling index i; First throws if no name matches.
			array[i] = this._pooledObjects.First((MonoBehaviour c) => c.name.EndsWith("_" + i));
			array[i].transform.SetSiblingIndex(i);
		}
		this._pooledObjects = array;
		this.SetExtremeObjects();
	}

	public void SetExtremeObjects()
	{
		this._firstObject = this._pooledObjects.First<MonoBehaviour>();
		this._lastObject = this._pooledObjects.Last<MonoBehaviour>();
	}

	public void UpdateFirstElement()
	{
		MonoBehaviour monoBehaviour = this._pooledObjects.First<MonoBehaviour>();
		// Example with [A,B,C]: the array becomes [B,C,A] and A becomes the last sibling.
		for (int i = 0; i < this.Count - 1; i++)
		{
			this._pooledObjects[i] = this._pooledObjects[i + 1];
		}
		this._pooledObjects[this.Count - 1] = monoBehaviour;
		monoBehaviour.transform.SetAsLastSibling();
		this.SetExtremeObjects();
	}

	public void UpdateLastElement()
	{
		MonoBehaviour monoBehaviour = this._pooledObjects.Last<MonoBehaviour>();
		// Example with [A,B,C]: the array becomes [C,A,B] and C becomes the first sibling.
		for (int i = this.Count - 1; i > 0; i--)
		{
			this._pooledObjects[i] = this._pooledObjects[i - 1];
		}
		this._pooledObjects[0] = monoBehaviour;
		monoBehaviour.transform.SetAsFirstSibling();
		this.SetExtremeObjects();
	}
}
