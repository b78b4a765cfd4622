// Stands in for Unity's engine: coroutines and the yield instructions (WaitForSeconds, WaitForEndOfFrame, WaitUntil, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>A running IEnumerator of a MonoBehaviour: nested IEnumerators run inside it, a yielded Coroutine is waited for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool isDone;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private Func<bool> wait;
		private bool atEndOfFrame;
		private List<Coroutine> waiters;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutine.stack.Push(routine);
			running.Add(coroutine);
			coroutine.Resume();
			return coroutine;
		}

		private void Resume()
		{
			wait = null;
			atEndOfFrame = false;
			while (!isDone)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (isDone)
				{
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object current = top.Current;
				int frame = Time.frameCount;
				switch (current)
				{
					case IEnumerator nested:
						stack.Push(nested);
						continue;
					case Coroutine other:
						if (other.isDone)
						{
							continue;
						}
						(other.waiters = other.waiters ?? new List<Coroutine>()).Add(this);
						wait = () => false;
						return;
					case AsyncOperation operation:
						wait = () => operation.isDone;
						return;
					case WaitForEndOfFrame _:
						atEndOfFrame = true;
						return;
					case WaitForSeconds seconds:
						float until = Time.time + seconds.seconds;
						wait = () => Time.frameCount > frame && Time.time >= until;
						return;
					default:
						wait = () => Time.frameCount > frame;
						return;
				}
			}
		}

		internal void Stop()
		{
			if (isDone)
			{
				return;
			}
			isDone = true;
			List<Coroutine> resumed = waiters;
			waiters = null;
			foreach (Coroutine waiter in resumed ?? new List<Coroutine>())
			{
				if (!waiter.isDone)
				{
					waiter.Resume();
				}
			}
		}

		internal static void StopWhere(Predicate<Coroutine> match)
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (!coroutine.isDone && match(coroutine))
				{
					coroutine.Stop();
				}
			}
		}

		/// <summary>Resumes the coroutines whose wait is over (or those waiting for the end of the frame).</summary>
		internal static void Run(bool endOfFrame)
		{
			foreach (Coroutine coroutine in running.ToArray())
			{
				if (coroutine.isDone)
				{
					continue;
				}
				if (coroutine.owner.isDestroyed || !coroutine.owner.gameObject.activeInHierarchy)
				{
					coroutine.Stop();
				}
				else if (endOfFrame ? coroutine.atEndOfFrame : !coroutine.atEndOfFrame && coroutine.wait != null && coroutine.wait())
				{
					coroutine.Resume();
				}
			}
			running.RemoveAll(c => c.isDone);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				if (until < 0f)
				{
					until = Time.realtimeSinceStartup + waitTime;
				}
				return Time.realtimeSinceStartup < until;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		/// <summary>
		/// A handler added after Complete is never called here; Unity calls a handler added to an
		/// already finished operation at once.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			isDone = true;
			progress = 1f;
			completed?.Invoke(this);
		}
	}
}
