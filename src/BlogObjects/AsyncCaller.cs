/*
 * Starts the given delegate at once on a new background thread and records it in a shared static
 * list. Each new caller prunes threads that have already finished.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Galvirel.Threading
{
	/// <summary>Runs one call on a background thread, kept in a static registry.</summary>
	public class AsyncCaller
	{
		private static List<Thread> threads = new List<Thread>();
		private Thread thread;

		public AsyncCaller(ThreadStart call)
		{
			thread = new Thread(call);
			thread.IsBackground = true;
			lock (threads)
			{
				threads.RemoveAll(t => !t.IsAlive && t.ThreadState != ThreadState.Unstarted);
				threads.Add(thread);
			}
			thread.Start();
		}

		public Thread Thread { get { return thread; } }

		public static List<Thread> Threads { get { return threads; } }
	}
}
