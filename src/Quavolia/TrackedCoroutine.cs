/*
 * Runs one IEnumerator routine on a CooperativeThread bound to the owner MonoBehaviour. The
 * routine counts as running while the thread's TopFrame is non-null, and Start refuses to replace
 * it until Stop is called or TopFrame becomes null.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Quavolia
{
	public class TrackedCoroutine
	{
		private readonly MonoBehaviour owner;
		private CooperativeThread thread = null;

		public TrackedCoroutine(MonoBehaviour owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			this.owner = owner;
		}

		public void Start(IEnumerator Routine)
		{
			if (thread != null && thread.TopFrame != null)
			{
				throw new InvalidOperationException("Already running!");
			}
			thread = new CooperativeThread(owner);
			thread.SetStartingFrame(new ExecutionFrame().Start(Routine));
		}

		public void Stop()
		{
			if (thread != null && thread.TopFrame != null)
			{
				thread.Destroy();
				thread = null;
			}
		}

		public bool IsRunning
		{
			get { return thread != null && thread.TopFrame != null; }
		}
	}
}
