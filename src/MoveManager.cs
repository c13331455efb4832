/*
 * Holds stone settings. Shift rotates a closed node list whose last node repeats the first; for
 * example, [A,B,C,A] with k=1 becomes [C,A,B,C].
 */
using UnityEngine;

public class MoveManager : MonoBehaviour {

	public GameObject[] stoneGo;
	public int stones;
	public Vector2 timeRange;

	// Use this for initialization
	void Start () {
	}

	void Shift(System.Collections.Generic.List<Vector3> nodes, int k)
	{
		for( int i=0; i<k; ++i )
		{
			Vector3 v3 = nodes[nodes.Count-2];
			for( int j=nodes.Count-2; j>0; --j){
				nodes[j] = nodes[j-1];
			}
			nodes[0] = v3;
		}

		nodes[nodes.Count-1] = nodes[0];
	}
}
