/*
 * Each frame, rotates Arrow along the line from the arrow to the image of the object passed to
 * SetTargetArrow, and hides the arrow while no target is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetArrow : MonoBehaviour 
{
	[SerializeField]private Image Arrow;
	[SerializeField]private Image TargetItem;
	[SerializeField]private Vector3 Delta;
	[SerializeField]private Vector3 v1;
	[SerializeField]private Vector3 v2;

	void Update()
	{
		if (TargetItem != null)
		{
			v1 = TargetItem.rectTransform.position;
			v2 = Arrow.rectTransform.position;
			Delta = TargetItem.rectTransform.position - Arrow.rectTransform.position;

			// A target straight to the right gives atan2 0, so the angle is -180 degrees.
			float angle = Mathf.Atan2(Delta.y, Delta.x) * Mathf.Rad2Deg - 180.0f;
			Arrow.transform.rotation = Quaternion.Euler(0, 0, angle);

		}
		else
		{
			if (Arrow.gameObject.activeSelf)
			{
				Arrow.gameObject.SetActive(false);
			}
		}
	}

	public void SetTargetArrow(GameObject target)
	{
		TargetItem = target.GetComponent<Image>();
	}
}
