/*
 * Runs a stack of execution frames as one Unity coroutine on a parent MonoBehaviour, stepping only
 * the top frame at a time. When the top frame yields an IEnumerator, an IEnumerable or an
 * ExecutionFrame, a frame is pushed above it and runs to completion before the parent resumes.
 * Unity yield instructions and other values go to Unity, so the whole thread waits. A finished
 * frame is popped, given OnComplete and returned to its allocation cache. SetStartingFrame begins
 * work on an empty stack, and an exception in a frame terminates the thread and unwinds every
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Quavolia
{
    // Similar to System.Threading.Thread and Java Thread classes.
    // Handles a stack of operations which are each executed cooperatively on the main Unity thread.
    // NOT reentrant!

    public class CooperativeThread : IDisposable
    {
        public enum EventType
        {
            Unknown,
            Interrupt,
        }

        private readonly UnityEngine.MonoBehaviour parent;
        private readonly Stack<ExecutionFrame> callStack;
        private Coroutine updateRoutine;
        private bool isDisposed;
        /// <summary>
        /// Set by SetTerminated or by an exception in a frame. It is never cleared, so from then on
        /// Execute fails every frame and SetStartingFrame throws.
        /// </summary>
        private bool markedTerminated;

        public CooperativeThread(UnityEngine.MonoBehaviour Parent)
        {
            if (Parent == null)
            {
                throw new ArgumentNullException("Parent");
            }

            this.parent = Parent;
            this.callStack = new Stack<ExecutionFrame>();
        }

        public ExecutionFrame TopFrame
        {
            get
            {
                return this.callStack.Count > 0
                    ? this.callStack.Peek()
                    : null;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return this.isDisposed;
            }
        }

        public T FindFrameOfType<T>() where T : ExecutionFrame
        {
            // Stack enumerates from top to bottom, so the frame nearest the top is returned.
            foreach (var frame in this.callStack)
            {
                T typedFrame = frame as T;
                if (typedFrame != null)
                {
                    return typedFrame;
                }
            }

            return null;
        }

        public ExecutionFrame SetStartingFrame(ExecutionFrame Frame)
        {
            if (Frame == null)
            {
                throw new ArgumentNullException("Frame");
            }

            if (this.isDisposed)
            {
                throw new InvalidOperationException("already disposed");
            }

            if (this.markedTerminated)
            {
                throw new InvalidOperationException("marked terminated");
            }

            if (this.callStack.Count > 0)
            {
                throw new InvalidOperationException("Starting frame already set");
            }

            this.AddFrame(Frame);

            // If the routine is still running, for example when a frame's OnComplete calls this
            // after the stack emptied, its own loop picks up the new frame.
            if (this.updateRoutine == null)
            {
                this.updateRoutine = this.parent.StartCoroutine(this.Update());
                // Update runs to its first wait at once; if the stack already drained, it has
                // ended and the next starting frame needs a new routine.
                if (this.callStack.Count == 0)
                {
                    this.updateRoutine = null;
                }
            }

            return Frame;
        }

        private ExecutionFrame AddFrame(ExecutionFrame Frame)
        {
            if (Frame.Coroutine == null)
            {
                throw new InvalidOperationException("Coroutine not set for Frame");
            }

            if (this.callStack.Contains(Frame))
            {
                throw new InvalidOperationException("Frame already added to callstack");
            }

            this.callStack.Push(Frame);
            Frame.Thread = this;
            return Frame;
        }

        public void Destroy()
        {
            if (this.isDisposed)
            {
                throw new InvalidOperationException("already disposed");
            }

            // Frames are unwound top first. An exception from one frame's callbacks is logged, and
            // the remaining frames are still destroyed.
            while (this.callStack.Count > 0)
            {
                var frame = this.callStack.Pop();
                try
                {
                    frame.OnDestroy();
                    frame.AddToAllocationCache();
                }
                catch (Exception e)
                {
                    PortDebug.LogException(e);
                }
            }

            this.Dispose();
        }

        public void SendEvent(CooperativeThread.EventType Kind, object Context)
        {
            if (this.isDisposed)
            {
                throw new InvalidOperationException("already disposed");
            }

            foreach (var frame in this.callStack) // from Top to Bottom
            {
                // A frame that returns true consumes the event, and the frames below it never see
                // it.
                if (frame.OnEvent(Kind, Context))
                {
                    break;
                }
            }
        }

        public void SetTerminated()
        {
            this.markedTerminated = true;
        }

        private IEnumerator Update()
        {
            // Only the branches that yield hand control back to Unity. Pushing a child frame loops
            // straight on, so the child takes its first step in the same Unity frame.
            while (this.callStack.Count > 0)
            {
                var frame = this.callStack.Peek();
                if (frame.Coroutine == null)
                {
                    throw new InvalidOperationException("frame has no coroutine!");
                }

                // false means the frame finished, was told to terminate, or threw.
                if (!this.Execute(frame))
                {
                    // The stack may have been emptied while the frame ran, for example by Destroy,
                    // and then there is nothing to pop.
                    if (this.callStack.Count > 0)
                    {
                        // A finished frame must still be on top before it is popped. Anything else
                        // stops the routine with an exception.
                        if (this.callStack.Peek() != frame)
                        {
                            throw new InvalidOperationException("callstack imbalance!");
                        }

                        this.callStack.Pop();
                        try
                        {
                            frame.OnComplete();
                            frame.AddToAllocationCache();
                        }
                        catch (Exception e)
                        {
                            PortDebug.LogException(e);
                        }
                    }
                }
                else if (frame.Coroutine.Current is Coroutine)
                {
                    string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                    PortDebug.LogErrorFormat(
                        "StartCoroutine was called on a CooperativeThread. " +
                        "Please return an IEnumerator instead of a Coroutine. " +
                        "GameObjectPath={0} Scene={1}",
                        (parent != null ? parent.transform : null).GetPath(),
                        sceneName);
                    // The Coroutine is still handed to Unity and awaited after the error is
                    // logged.
                    yield return frame.Coroutine.Current;
                }
                else if (frame.Coroutine.Current is YieldInstruction)
                {
                    yield return frame.Coroutine.Current;
                }
                else if (frame.Coroutine.Current is IEnumerable)
                {
                    // The running frame creates a child frame, which wraps the yielded
                    // enumerable's enumerator and is pushed above the running frame.
                    var childFrame = frame.CreateChildFrame();
                    childFrame.Start((frame.Coroutine.Current as IEnumerable).GetEnumerator());
                    AddFrame(childFrame);
                }
                else if (frame.Coroutine.Current is IEnumerator)
                {
                    var childFrame = frame.CreateChildFrame();
                    childFrame.Start(frame.Coroutine.Current as IEnumerator);
                    AddFrame(childFrame);
                }
                else if (frame.Coroutine.Current is ExecutionFrame)
                {
                    // A yielded frame is pushed as it is. AddFrame throws if the frame has no
                    // coroutine or is already on the stack.
                    AddFrame(frame.Coroutine.Current as ExecutionFrame);
                }
                else
                {
                    // null and any other yielded value wait one Unity frame before the top frame
                    // is stepped again.
                    yield return null;
                }
            }

            // Cleared so that a later SetStartingFrame starts a new routine.
            this.updateRoutine = null;
        }

        private bool Execute(ExecutionFrame Frame)
        {
            try
            {
                // These checks run before MoveNext, so a disposed or terminated thread never
                // advances a frame. For a terminated thread, Update then pops each remaining frame
                // with OnComplete in one pass without yielding.
                if (this.isDisposed ||
                    this.markedTerminated ||
                    Frame.ShouldTerminate() ||
                    !Frame.Coroutine.MoveNext())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // Marking termination makes every later Execute return false, so the whole stack
                // unwinds and not only the failing frame.
                this.markedTerminated = true;

                // The logged call stack lists frames from top to bottom and includes the failing
                // frame, which has not been popped yet.
                parent.LogErrorFormatWithClientDetails(
                    "{0}: {1}\n{2}{3}",
                    e.GetType().Name,
                    e.Message,
                    this.PrintCallStack(),
                    e.StackTrace);

                return false;
            }
        }

        private void Dispose(bool disposing)
        {
            // Repeat calls do nothing. Frames left on the stack are not popped or completed here,
            // unlike in Destroy.
            if (!this.isDisposed)
            {
                this.isDisposed = true;

                if (this.updateRoutine != null)
                {
                    this.parent.StopCoroutine(this.updateRoutine);
                    this.updateRoutine = null;
                }
            }
        }

        private string PrintCallStack()
        {
            var builder = new System.Text.StringBuilder();
            foreach (var frame in this.callStack)
            {
                builder.AppendLine(frame.ToString());
            }
            return builder.ToString();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
