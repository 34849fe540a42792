// Stand-in for UnityEngine.Coroutine, YieldInstruction and CustomYieldInstruction
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> vStack = new Stack<IEnumerator>();
        internal bool bDone;
        internal Coroutine waitFor;
        internal int lastStepFrame;
    }

    // the coroutine waits while keepWaiting holds (WWW is one)
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }
}
