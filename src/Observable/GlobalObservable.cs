using System.Collections.Generic;

namespace Observable
{
	/// <summary>
	/// The one place units report their events to (Unit.Push). Each observer is subscribed to the
	/// event types of its GetListForSubscribe and gets them in the order it was added, unless its
	/// CheckForSkip turns the event down.
	/// </summary>
	public class GlobalObservable : IObservable
	{
		private static GlobalObservable instance;

		public static GlobalObservable Instance
		{
			get
			{
				if (instance == null)
					instance = new GlobalObservable();
				return instance;
			}
		}

		private readonly Dictionary<UnitEventType, List<IObserver>> subscribers = new Dictionary<UnitEventType, List<IObserver>>();

		public void AddObserver(IObserver o)
		{
			foreach (var type in o.GetListForSubscribe())
			{
				List<IObserver> list;
				if (!subscribers.TryGetValue(type, out list))
				{
					list = new List<IObserver>();
					subscribers.Add(type, list);
				}
				if (!list.Contains(o))
					list.Add(o);
			}
		}

		public void RemoveObserver(IObserver o)
		{
			foreach (var list in subscribers.Values)
				list.Remove(o);
		}

		public void Notify(Unit unit, UnitEventType type)
		{
			List<IObserver> list;
			if (!subscribers.TryGetValue(type, out list))
				return;
			// A copy, so an observer may remove itself while handling the event.
			foreach (var observer in list.ToArray())
			{
				if (!observer.CheckForSkip(unit, type))
					observer.HandleEvent(unit, type);
			}
		}
	}
}
