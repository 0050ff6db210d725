// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): nothing is drawn;
// listeners added in code are called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        // Listeners added at run time are not copied by Instantiate, as in Unity.
        [NonSerialized] private List<UnityAction> listeners;

        public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }

        public void Invoke()
        {
            if (listeners == null) return;
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> listeners;

        public void AddListener(UnityAction<T0> call) { (listeners ??= new List<UnityAction<T0>>()).Add(call); }

        public void Invoke(T0 arg0)
        {
            if (listeners == null) return;
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
