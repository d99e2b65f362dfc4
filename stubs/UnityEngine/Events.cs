// Stand-in for UnityEngine.Events (Unity engine): runtime listeners called in order.
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

public partial class UnityEvent
{
    readonly List<UnityAction> m_Calls = new List<UnityAction>();

    public void AddListener(UnityAction call) { m_Calls.Add(call); }

    // Calls a snapshot, so listeners may add listeners while it runs.
    public void Invoke()
    {
        foreach (UnityAction call in m_Calls.ToArray()) call();
    }
}
