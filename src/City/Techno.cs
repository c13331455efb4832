using UnityEngine;

namespace Assets.scripts.City
{
	/// <summary>
	/// The worker of a hut (Wigwam). It stands beside its hut; while it is busy it is off the map,
	/// and a tap on it is a tap on its hut.
	/// </summary>
	public class Techno : Unit
	{
		[HideInInspector]
		public Wigwam ParentWigwam;

		public override void Clicked()
		{
			if (ParentWigwam != null)
				ParentWigwam.Clicked();
			else
				base.Clicked();
		}

		/// <summary>The worker is away working: it leaves the island until it comes back.</summary>
		public void SendOffMap()
		{
			gameObject.SetActive(false);
		}

		/// <summary>Back on the first free cell beside the hut at hutPosition.</summary>
		public void ReturnToMap(Vector2 hutPosition)
		{
			gameObject.SetActive(true);
			if (replace == null || replace.unitIsland == null)
				return;
			Vector2 near = ParentWigwam != null ? hutPosition + ParentWigwam.GetSize() : hutPosition;
			replace.SetToPosition(Wigwam.FindEmptyGrid(near, replace.unitIsland), replace.unitIsland);
		}
	}
}
