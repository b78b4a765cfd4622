/*
 * Holds change entries and releases them one at a time to a callback, with at least delay seconds
 * between releases. Add drops invalid entries, and ExecuteIfNeed must be called regularly, such as
 * once per frame, to drain the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangesInfoQueue
{
    private const float CHANGES_INFO_QUEUE_DELAY = 0.45f;

    private float nextExecuteTime;

    public Queue<ChangesInfo> queue { get; private set; }

	public float delay { get; private set; }

	public Action<ChangesInfo> executeCallback { get; private set; }

	public ChangesInfoQueue(Action<ChangesInfo> executeCallback)
		: this(0.45f, executeCallback)
	{
	}

	public ChangesInfoQueue(float delay, Action<ChangesInfo> executeCallback)
	{
		queue = new Queue<ChangesInfo>();
		this.delay = delay;
		this.executeCallback = executeCallback;
	}

	public void Add(ChangesInfo changesInfo)
	{
		if (changesInfo.valid)
		{
			queue.Enqueue(changesInfo);
		}
	}

	public void ExecuteIfNeed()
	{
		// With the default 0.45 delay, an entry run at time 10 means the next one runs only once
		// Time.time passes 10.45.
		if (queue.Count > 0 && Time.time > nextExecuteTime)
		{
			ChangesInfo changesInfo = queue.Dequeue();
			// Validity is checked again because a target may be destroyed while waiting; the entry
			// is still dequeued and the timer still reset, so a skipped entry uses up its slot.
			if (changesInfo.valid && executeCallback != null)
			{
				executeCallback(changesInfo);
			}
			nextExecuteTime = Time.time + delay;
		}
	}

	public void Clear()
	{
		queue.Clear();
	}
}
