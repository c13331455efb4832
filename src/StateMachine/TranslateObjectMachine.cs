using System.Collections.Generic;

namespace StateMachine
{
	/// <summary>
	/// The state of moving units on the island (a unit from the shop, the default, a unit being
	/// moved). Setting a state calls the callbacks registered for it, in the order they were added.
	/// </summary>
	public class TranslateObjectMachine : IStateMachine<TranslateState>
	{
		private static TranslateObjectMachine instance;

		public static TranslateObjectMachine Instance
		{
			get
			{
				if (instance == null)
					instance = new TranslateObjectMachine();
				return instance;
			}
		}

		private readonly Dictionary<TranslateState, List<StateCallback>> callbacks = new Dictionary<TranslateState, List<StateCallback>>();

		public TranslateState CurState { get; set; }

		public void InitCallbackForState(TranslateState state, StateCallback callback)
		{
			List<StateCallback> list;
			if (!callbacks.TryGetValue(state, out list))
			{
				list = new List<StateCallback>();
				callbacks.Add(state, list);
			}
			list.Add(callback);
		}

		public void SetState(TranslateState state)
		{
			CurState = state;
			List<StateCallback> list;
			if (callbacks.TryGetValue(state, out list))
			{
				foreach (StateCallback callback in list.ToArray())
					callback();
			}
		}

		/// <summary>Back to Disabled, with no callbacks.</summary>
		public void Reset()
		{
			CurState = TranslateState.Disabled;
			callbacks.Clear();
		}
	}
}
