using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's workers (the slaves on the islands, gathered by WorkersManager) as the windows
/// and the stock see them: how many are free, a change of their work, and stopping all work.
/// </summary>
public class WorkersController : MonoBehaviour
{
	private static WorkersController _instance;

	public static WorkersController Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<WorkersController>();
			return _instance;
		}
	}

	public Workers mworkers = new Workers();

	void Awake()
	{
		_instance = this;
	}

	// WorkersManager wakes in the same scene; its events are followed once it has one.
	void Start()
	{
		mworkers.Follow(WorkersManager.instance);
	}

	void OnDestroy()
	{
		mworkers.Follow(null);
	}

	public class Workers
	{
		/// <summary>The workers were gathered, or one started or ended its work.</summary>
		public event EventHandler changeWorkers;

		private WorkersManager manager;

		public void Follow(WorkersManager workersManager)
		{
			if (manager != null)
			{
				manager.initSlaves -= OnChange;
				manager.changeSlaveState -= OnChange;
			}
			manager = workersManager;
			if (manager != null)
			{
				manager.initSlaves += OnChange;
				manager.changeSlaveState += OnChange;
			}
		}

		private void OnChange(object sender, EventArgs e)
		{
			var handler = changeWorkers;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public int getFreeSlavesCount()
		{
			return WorkersManager.instance != null ? WorkersManager.instance.numberFreeSlaves() : 0;
		}

		/// <summary>Every hero and slave drops the work it does.</summary>
		public void StopAllWorks()
		{
			var all = new List<Hero>(UserController.instance.heros.Values);
			all.AddRange(UserController.instance.slaves.Values);
			foreach (Hero hero in all)
			{
				CharWorking work = hero != null ? hero.GetComponent<CharWorking>() : null;
				if (work != null && work.IsWorking)
					work.StopAllWorkActions();
			}
		}
	}
}
