// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, calling their listeners in the order they were added
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> vListener = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            vListener.Add(call);
        }

        /// <summary>
        /// Only the first matching entry is removed here; Unity removes every registration of that
        /// listener.
        /// </summary>
        public void RemoveListener(UnityAction call)
        {
            vListener.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in vListener.ToArray())
            {
                call();
            }
        }
    }
}
