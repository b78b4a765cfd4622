/*
 * Lets a coroutine wait until several others finish. Each call to AddParallel starts a wrapper on
 * beh that counts the run as started and, once the inner enumerator ends, as completed.
 * keepWaiting stays true while completed is less than started.
 */
using System;
using System.Collections;
using UnityEngine;

public class WaitForParallelCoroutines : CustomYieldInstruction
{
    private MonoBehaviour  beh;
    private int started;
    private int completed;

    public WaitForParallelCoroutines(MonoBehaviour  beh)
    {
        this.beh = beh;
    }

    public void AddParallel(IEnumerator enumerator)
    {
        if (enumerator == null) return;
        this.beh.StartCoroutine(this.InternalCoroutine(enumerator));
    }

    IEnumerator InternalCoroutine(IEnumerator enumerator)
    {
        // StartCoroutine runs the wrapper at once until its first yield, so this count goes up
        // inside AddParallel itself.
        this.started++;
        yield return enumerator;
        this.completed++;
    }

    public override Boolean keepWaiting
    {
        get
        {
            // Unity's overloaded null check turns false once beh is destroyed, which ends the wait
            // even if some runs never finished.
            return this.beh != null && this.completed < this.started;
        }
    }
}
