// Stand-in for UnityEngine.Events (not the real engine): persistent-free UnityEvent/UnityEvent<T0> with
// AddListener/Invoke, as UI buttons and sliders use them. Also declares the empty
// UnityEngine.EventSystems namespace that scripts name in `using`.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke() { foreach (UnityAction c in m_Calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in m_Calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems { }
