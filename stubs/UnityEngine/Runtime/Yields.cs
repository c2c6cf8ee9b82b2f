// Stand-in for Unity's coroutine yield instructions and async operations.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly System.Collections.Generic.List<IEnumerator> stack = new System.Collections.Generic.List<IEnumerator>();
        internal object waitingOn;
        internal float waitUntil;
        internal int resumeFrame;
        internal bool finished;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
        public override void Reset() { until = -1f; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal bool activation = true;
        /// <summary>
        /// Completion sets this to 1, but unlike Unity's AsyncOperation there is no public progress
        /// property to read it.
        /// </summary>
        internal float progressValue;
        internal int doneFrame;
        Action<AsyncOperation> completedHandlers;

        public bool isDone => done;

        public bool allowSceneActivation
        {
            get => activation;
            set => activation = value;
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (done) value?.Invoke(this);
                else completedHandlers += value;
            }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            if (done) return;
            done = true;
            progressValue = 1f;
            var h = completedHandlers;
            completedHandlers = null;
            if (h == null) return;
            try { h(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object assetValue;
        public Object asset => assetValue;
    }
}
