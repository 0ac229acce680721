/*
 * Holds one reflected method call with its target and arguments, plus the class, action, id and
 * display text a queue uses to describe it. Start runs the call inline or on a background thread,
 * records any exception in Error, and then raises Stopped, posted through the given context when
 * there is one.
 */
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	using System;
	using System.Reflection;
	using System.Threading;

	/// <summary>
	/// One queued call: Method is invoked on Target with Arguments, on a worker thread when Async is set.
	/// Stopped is raised through the SynchronizationContext given to Start.
	/// </summary>
	public class PublishQueueItem
	{
		private MethodInfo method;
		private bool async;
		private object target;
		private QueueItemClass itemClass;
		private QueueItemAction action;
		private string id;
		private object[] arguments;
		private string text = "";
		private Exception error;

		public event EventHandler Stopped;

		public PublishQueueItem(MethodInfo method, bool async, object target, QueueItemClass itemClass, QueueItemAction action, string id, params object[] arguments)
		{
			this.method = method;
			this.async = async;
			this.target = target;
			this.itemClass = itemClass;
			this.action = action;
			this.id = id;
			this.arguments = arguments;
		}

		public MethodInfo Method { get { return method; } }
		public bool Async { get { return async; } }
		public object Target { get { return target; } }
		public QueueItemClass Class { get { return itemClass; } }
		public QueueItemAction Action { get { return action; } }
		public string Id { get { return id; } }
		public object[] Arguments { get { return arguments; } }
		/// <summary>
		/// The exception the call ended with, or null.
		/// </summary>
		public Exception Error { get { return error; } }

		public string Text
		{
			get { return text; }
			set { text = value == null ? "" : value; }
		}

		internal void Start(SynchronizationContext context)
		{
			ThreadStart run = delegate
			{
				try
				{
					method.Invoke(target, arguments);
				}
				catch (TargetInvocationException ex)
				{
					// Unwraps the reflection wrapper so Error holds the exception the invoked
					// method itself threw.
					error = ex.InnerException;
				}
				catch (Exception ex)
				{
					// Failures of Invoke itself, such as mismatched arguments, are kept as they
					// are.
					error = ex;
				}
				// Error is set before Stopped is raised or posted, so handlers can read it. With a
				// context, Stopped is posted and runs later on that context's thread; without one,
				// it runs on the thread that ran the call.
				if (context != null)
					context.Post(delegate { OnStopped(); }, null);
				else
					OnStopped();
			};
			if (async)
			{
				Thread t = new Thread(run);
				// A background thread does not keep the process alive if the application exits
				// mid-call.
				t.IsBackground = true;
				t.Start();
			}
			else
				run();
		}

		private void OnStopped()
		{
			if (Stopped != null)
				Stopped(this, EventArgs.Empty);
		}
	}
}
