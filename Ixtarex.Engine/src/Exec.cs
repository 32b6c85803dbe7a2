using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	public class ManuelParentSlim : ManualResetEventSlim
	{
		public ManuelParentSlim()
		{
		}
	}

	public class GameSynchronizationContext : SynchronizationContext, IDisposable
	{
		/// <summary>
		/// Execute runs the callback and then sets reset, so a callback that throws leaves reset
		/// unset.
		/// </summary>
		private sealed class WorkItem
		{
			internal readonly SendOrPostCallback callback;
			internal readonly object state;
			internal readonly ManuelParentSlim reset;

			public WorkItem(SendOrPostCallback callback, object state, ManuelParentSlim reset)
			{
				this.callback = callback;
				this.state = state;
				this.reset = reset;
			}

			public void Execute()
			{
				callback(state);
				if (reset != null)
				{
					reset.Set();
				}
			}
		}

		private readonly ConcurrentQueue<WorkItem> workItems = new ConcurrentQueue<WorkItem>();
		private readonly ConcurrentQueue<WorkItem> delayedWorkItems = new ConcurrentQueue<WorkItem>();
		/// <summary>
		/// This stays 0 until RegisterTo runs, so IsOnExecutingThread and Send compare against
		/// thread id 0 before then.
		/// </summary>
		private int executionThread;
		private static ThreadLocal<System.Collections.Generic.Stack<SynchronizationContext>> capturedContexts = new ThreadLocal<Stack<SynchronizationContext>>(()=>new Stack<SynchronizationContext>());
		/// <summary>
		/// Keyed by managed thread id. Every access locks this dictionary, and a thread's list is
		/// removed once it empties.
		/// </summary>
		private static Dictionary<int, List<GameSynchronizationContext>> allContexts = new Dictionary<int, List<GameSynchronizationContext>>();
		private bool enabled;

		internal bool HasWorkItems { get { return workItems.Count > 0; } }
		public bool IsOnExecutingThread { get { return Thread.CurrentThread.ManagedThreadId == executionThread; } }
		/// <summary>
		/// The lock is held until enumeration finishes. Work run inside a foreach over Currents
		/// blocks other threads that register or unregister.
		/// </summary>
		public static IEnumerable<GameSynchronizationContext> Currents { get { lock (allContexts) foreach (var i in allContexts) foreach (var j in i.Value) yield return j; } }

		public bool Enabled
		{
			// Enabling makes the calling thread the execution thread. Setting the current value
			// again does nothing.
			set
			{
				if (value)
				{
					if (!enabled)
						RegisterTo(Thread.CurrentThread.ManagedThreadId);
				}
                else if(enabled)
                	UnregisterFrom(executionThread);


				enabled = value;
			}
		}

		public event Action WorkItemAdded;

		private void RegisterTo(int thread)
		{
			lock (allContexts)
			{
				List<GameSynchronizationContext> list;
				if (!allContexts.TryGetValue(thread, out list))
					allContexts.Add(thread, list = new List<GameSynchronizationContext>());
				list.Add(this);
			}
			executionThread = thread;
		}

		private void UnregisterFrom(int thread)
		{
			lock (allContexts)
			{
				List<GameSynchronizationContext> list;
				if (allContexts.TryGetValue(thread, out list))
				{
					list.Remove(this);
					if (list.Count == 0)
						allContexts.Remove(thread);
				}
			}
		}

		/// <summary>
		/// Enter and Leave must pair on one thread, because the per-thread stack restores whatever
		/// context was current before, including null.
		/// </summary>
		private void Enter()
		{
			capturedContexts.Value.Push(SynchronizationContext.Current);
			SynchronizationContext.SetSynchronizationContext(this);
		}

		private void Leave()
		{
			SynchronizationContext.SetSynchronizationContext(capturedContexts.Value.Pop());
		}

		private void ExecuteNextWorkItem()
		{
			WorkItem workItem;
			// While disabled, queued items stay in place and are not dropped.
			if(!enabled) return;
			if (workItems.TryDequeue(out workItem))
			{
				Enter();
				workItem.Execute();
				Leave();
			}
		}

		/// <summary>
		/// Reset drains the queue but runs only items from Send, so their events get set. Posted
		/// items are discarded, and the delayed queue is left alone.
		/// </summary>
		public void Reset()
		{
			WorkItem workItem;
			while (workItems.TryDequeue(out workItem))
			{
				if (workItem.reset != null)
				{
					Enter();
					workItem.Execute();
					Leave();
				}
			}
		}

		public void ExecuteItems()
		{
			EnqueueDelayedItems();
			// Delayed items are moved first so they run in this pass. n is taken once, so items
			// posted during this pass wait for the next call.
			// With more than one round, the next round of this call runs them.
			for (int round = 0; round < batchIterationCount && workItems.Count > 0; round++)
				for (int n = workItems.Count; n-- > 0; ExecuteNextWorkItem());
		}

		void EnqueueDelayedItems()
		{
			WorkItem workItem;
			while (delayedWorkItems.TryDequeue(out workItem))
				workItems.Enqueue(workItem);
		}

		public override void Post(SendOrPostCallback callback, object state)
		{
			workItems.Enqueue(new WorkItem(callback, state, null));
			if (WorkItemAdded != null)
				WorkItemAdded();
		}

		/// <summary>
		/// Posts an action that takes no state; the action itself is the item's state, so posting
		/// a cached delegate allocates no closure.
		/// </summary>
		public void Post(Action action)
		{
			Post(state => ((Action)state)(), action);
		}

		/// <summary>
		/// Runs the action on the context: at once on the execution thread, else as a posted
		/// item. The task completes (or faults) when the action has run, so a caller can wait on it;
		/// off the execution thread that wait lasts until the context next runs its items.
		/// </summary>
		public Task Perform(Action action)
		{
			var completion = new TaskCompletionSource<bool>();
			SendOrPostCallback run = state =>
			{
				try
				{
					action();
					completion.SetResult(true);
				}
				catch (Exception e)
				{
					completion.SetException(e);
				}
			};
			if (Thread.CurrentThread.ManagedThreadId == executionThread)
				run(null);
			else
				Post(run, null);
			return completion.Task;
		}

		public void DelayedPost(SendOrPostCallback callback, object state)
		{
			delayedWorkItems.Enqueue(new WorkItem(callback, state, null));
			if (WorkItemAdded != null)
				WorkItemAdded();
		}

		public override void Send(SendOrPostCallback callback, object state)
		{

			// On the execution thread the callback runs inline, because a queued item would wait
			// on the same thread that must run it.
			if (Thread.CurrentThread.ManagedThreadId == executionThread)
				callback(state);
            else if (!enabled)
			{
				// While disabled, the item goes to the delayed queue and runs only after
				// ExecuteItems moves it over; the caller waits once it is queued.
				var reset = new ManuelParentSlim();
				var item = new WorkItem(callback, state, reset);
				if (WorkItemAdded != null)
					WorkItemAdded();
				delayedWorkItems.Enqueue(item);
				reset.Wait();
			}
			else
			{
				var resetEvent = new ManuelParentSlim();
				workItems.Enqueue(new WorkItem(callback, state, resetEvent));
				if (WorkItemAdded != null)
					WorkItemAdded();
				resetEvent.Wait();
			}
		}

		public void Dispose()
		{
			UnregisterFrom(executionThread);
		}

		/// <summary>
		/// The rounds ExecuteItems makes over the queue in one call.
		/// </summary>
		private readonly int batchIterationCount = 1;

		public GameSynchronizationContext()
		{
		}

		public GameSynchronizationContext(int batchIterationCount)
		{
			this.batchIterationCount = batchIterationCount;
		}

		/// <summary>
		/// The scope registers the context on the creating thread and makes it current. Dispose
		/// must happen on that same thread, and it discards pending items without running them.
		/// </summary>
		public struct ContextScope : IDisposable
		{
			GameSynchronizationContext Context;
			public ContextScope(GameSynchronizationContext context)
			{
				(Context = context).RegisterTo(Thread.CurrentThread.ManagedThreadId);
				context.Enter();
			}
			public void Dispose()
			{
				Context.Leave();
				Context.UnregisterFrom(Context.executionThread);
				WorkItem workItem;
				while (Context.workItems.TryDequeue(out workItem)) { }
			}
		}

		/// <summary>
		/// Join spins without sleeping. Currents is re-enumerated on every pass, so contexts
		/// registered later are included, and idle runs once for each context that had no work.
		/// </summary>
		public static void Join(Task task, Action idle = null)
		{
			var contexts = Currents;
			Action executeAll = () =>
			{
				foreach (var context in contexts)
					if (context.HasWorkItems)
						context.ExecuteItems();
					else if (idle != null)
						idle();
			};
			while (!task.IsCompleted)
				executeAll();
		}
    }

	public static class SynchronizationContextExtension
	{
		/// <summary>
		/// With no context the function runs on the thread pool. Otherwise Task.Yield lets the
		/// caller continue before the function is posted, and exceptions come back through the
		/// returned task.
		/// </summary>
		public static async System.Threading.Tasks.Task<TResult> LocalThread<TResult>(this SynchronizationContext ctx, Func<TResult> function)
		{
			if (ctx == null)
			{
				return await Task<TResult>.Factory.StartNew(function);
			}
			else
			{
				await Task.Yield();

				var completion = new TaskCompletionSource<TResult>();
				ctx.Post(_ =>
				{
					try
					{
						completion.SetResult(function());
					}
					catch (Exception e)
					{
						completion.SetException(e);
					}
				}, null);
				return await completion.Task;
			}
		}
		/// <summary>
		/// With no context the function runs synchronously on the caller, and an exception
		/// propagates directly.
		/// </summary>
		public static async Task LocalThread(this SynchronizationContext ctx, Action function)
		{
			if (ctx == null)
			{
				function();
			}
			else
			{
				await Task.Yield();
				var completion = new TaskCompletionSource<object>();
				ctx.Post(_ =>
				{
					try
					{
						function();
						completion.SetResult(null);
					}
					catch (Exception e)
					{
						completion.SetException(e);
					}
				}, null);
				await completion.Task;
			}
		}
	}
}
