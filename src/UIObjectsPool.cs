/*
 * Holds a list of clones and tracks which one is first and which last, treating the list as a
 * ring. CreatePool appends pooledAmount clones, SetExtremeObjects takes first and last from list
 * order, and GetPooledObjects moves that pair one step around the ring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIObjectsPool : MonoBehaviour
{
	public GameObject pooledObject;

	public List<GameObject> pooledObjects;

	private GameObject first;

	private GameObject last;

	public int pooledAmount = 10;

	public GameObject First
	{
		get
		{
			return this.first;
		}
	}

	public GameObject Last
	{
		get
		{
			return this.last;
		}
	}

	public List<GameObject> GetSortedList()
	{
		List<GameObject> list = new List<GameObject>();
		// Returns the list rotated so First leads: with [A,B,C] and First B the result is [B,C,A].
		int num = this.pooledObjects.IndexOf(this.First);
		for (int i = num; i < this.pooledObjects.Count; i++)
		{
			list.Add(this.pooledObjects[i]);
		}
		for (int j = 0; j < num; j++)
		{
			list.Add(this.pooledObjects[j]);
		}
		return list;
	}

	public void CreatePool(GameObject parent)
	{
		for (int i = 0; i < this.pooledAmount; i++)
		{
			GameObject gameObject = NGUITools.AddChild(parent, this.pooledObject);
			this.pooledObjects.Add(gameObject);
			gameObject.name = "PoolObject " + i;
		}
	}

	public void SetExtremeObjects()
	{
		this.first = this.pooledObjects.First<GameObject>();
		this.last = this.pooledObjects.Last<GameObject>();
	}

	/// <summary>
	/// With getFirst, returns the old first, which becomes last while the next element, wrapping to
	/// index 0, becomes first; otherwise returns the old last, which becomes first while the
	/// previous element, wrapping to the end, becomes last. Returns null if the tracked object
	/// isn't in the list.
	/// </summary>
	public GameObject GetPooledObjects(bool getFirst)
	{
		for (int i = 0; i < this.pooledObjects.Count; i++)
		{
			if (getFirst)
			{
				if (this.pooledObjects[i] == this.first)
				{
					this.last = this.first;
					if (i + 1 == this.pooledObjects.Count)
					{
						this.first = this.pooledObjects[0];
					}
					else
					{
						this.first = this.pooledObjects[i + 1];
					}
					return this.last;
				}
			}
			else if (this.pooledObjects[i] == this.last)
			{
				this.first = this.last;
				if (i - 1 == -1)
				{
					this.last = this.pooledObjects[this.pooledObjects.Count - 1];
				}
				else
				{
					this.last = this.pooledObjects[i - 1];
				}
				return this.first;
			}
		}
		return null;
	}
}
