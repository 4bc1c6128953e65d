using System.Collections;
using Quavolia.Common;

namespace Quavolia
{
    /// <summary>
    /// One routine on a CooperativeThread's stack. The thread steps Coroutine and calls the
    /// virtual hooks, so subclasses decide when to stop, which events to consume and how to clean
    /// up.
    /// </summary>
    public class ExecutionFrame
    {
        /// <summary>
        /// Only plain frames are pooled, since CreateChildFrame must never hand out a subclass.
        /// Used from the Unity main thread only.
        /// </summary>
        private static readonly ObjCache<ExecutionFrame> allocationCache = new ObjCache<ExecutionFrame>(16);

        public IEnumerator Coroutine { get; private set; }

        /// <summary>
        /// Set by the thread when the frame is pushed.
        /// </summary>
        public CooperativeThread Thread { get; set; }

        /// <summary>
        /// Returns this frame, so a new frame can be built and started in one expression.
        /// </summary>
        public ExecutionFrame Start(IEnumerator Routine)
        {
            this.Coroutine = Routine;
            return this;
        }

        /// <summary>
        /// A plain frame for a routine this frame yielded, taken from the pool when one is there.
        /// </summary>
        public ExecutionFrame CreateChildFrame()
        {
            return allocationCache.GetObject() ?? new ExecutionFrame();
        }

        /// <summary>
        /// Checked before every step; true pops the frame with OnComplete without stepping it.
        /// </summary>
        public virtual bool ShouldTerminate()
        {
            return false;
        }

        /// <summary>
        /// Returns true when the event is consumed, so frames further down never see it.
        /// </summary>
        public virtual bool OnEvent(CooperativeThread.EventType Kind, object Context)
        {
            return false;
        }

        /// <summary>
        /// Called after the frame is popped because its routine ended or it was terminated.
        /// </summary>
        public virtual void OnComplete()
        {
        }

        /// <summary>
        /// Called when the thread is destroyed while the frame is still on its stack.
        /// </summary>
        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called by the thread once it is done with the frame; the frame must not be used after
        /// this.
        /// </summary>
        public void AddToAllocationCache()
        {
            this.Coroutine = null;
            this.Thread = null;

            if (this.GetType() == typeof(ExecutionFrame))
            {
                allocationCache.AddObject(this);
            }
        }

        /// <summary>
        /// The iterator's type name includes the method that made it, for example
        /// "Owner+&lt;Run&gt;d__3".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}: {1}",
                this.GetType().Name,
                this.Coroutine != null ? this.Coroutine.GetType().FullName : "(no coroutine)");
        }
    }
}
