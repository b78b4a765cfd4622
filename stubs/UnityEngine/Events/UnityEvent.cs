// Stands in for Unity's engine: UnityEngine.Events (UnityAction, UnityEvent), listeners really run on Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase<A> where A : System.Delegate
	{
		protected readonly List<A> listeners = new List<A>();

		public void AddListener(A call) { listeners.Add(call); }
		public void RemoveListener(A call) { listeners.Remove(call); }
		/// <summary>
		/// Also drops prefab persistent calls, which PersistentCalls adds as listeners; Unity keeps
		/// persistent calls.
		/// </summary>
		public void RemoveAllListeners() { listeners.Clear(); }
		protected A[] Calls() { return listeners.ToArray(); }
	}

	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke()
		{
			foreach (UnityAction call in Calls())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls())
			{
				call(arg0);
			}
		}
	}
}
