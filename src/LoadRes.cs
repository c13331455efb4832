/*
 * Sets this object's SpriteRenderer from Resources at start; of the two loads, the second sprite
 * is the one that stays.
 */
using UnityEngine;

public class LoadRes : MonoBehaviour
{

    private void Start()
    {
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("BigSprites/Quests/boy");

		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("BigSprites/Deep/Profession/techno_8");
	}
    // Update is called once per frame
    void Update()
    {
    }
}
