/*
 * Stores an ordered list of 3D points as a polyline and samples positions along it. Sampling works
 * either by a normalized parameter that treats every segment as equal length, or by arc length
 * measured from the first point. Every key addition goes through the single-point AddKey, which
 * recomputes each key's cumulative distance and the total length, so distance sampling always sees
 * figures that match the current keys.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Vector3Curve
{
    /// <summary>
    /// Kept in insertion order; each entry carries its cumulative distance from the first point.
    /// </summary>
    private readonly List<Vector3CurveKey> keys = new List<Vector3CurveKey>();

    public Vector3Curve()
    {
    }

    public Vector3Curve(params Vector3[] keys)
    {
        this.AddKey(keys);
    }

    /// <summary>
    /// Total polyline length, the sum of segment lengths; stays 0 with zero or one key.
    /// </summary>
    public Single distance { get; private set; }

    public Vector3 this[Int32 index]
    {
        get
        {
            return this.keys[index].key;
        }
    }

    public Int32 length
    {
        get
        {
            return this.keys.Count;
        }
    }

    public Vector3 first
    {
        get
        {
            return this.keys.Count > 0 ? this.keys[0].key : Vector3.zero;
        }
    }

    public Vector3 last
    {
        get
        {
            return this.keys.Count > 0 ? this.keys[this.keys.Count - 1].key : Vector3.zero;
        }
    }

    public void Clear()
    {
        this.keys.Clear();
        this.distance = 0F;
    }

    public void AddKey(Vector3 key)
    {
        this.keys.Add(new Vector3CurveKey(key));
        this.RecalculateDistance();
    }

    public void AddKey(Vector3Curve curve)
    {
        for (Int32 i = 0; i < curve.length; i++)
        {
            this.AddKey(curve.keys[i].key);
        }
    }

    /// <summary>
    /// Appends the other curve's points from its last to its first, giving a reversed copy of its
    /// path.
    /// </summary>
    public void AddKeyInverse(Vector3Curve curve)
    {
        for (Int32 i = curve.length - 1; i >= 0; i--)
        {
            this.AddKey(curve.keys[i].key);
        }
    }

    public void AddKey(List<Vector3> list)
    {
        for (Int32 i = 0; i < list.Count; i++)
        {
            this.AddKey(list[i]);
        }
    }

    public void AddKey(Vector3[] array)
    {
        for (Int32 i = 0; i < array.Length; i++)
        {
            this.AddKey(array[i]);
        }
    }

    /// <summary>
    /// Rebuilds from scratch: key 0 gets 0, and each following key gets the previous key's value
    /// plus its segment length. For example, points (0,0,0), (3,4,0) and (3,4,12) get 0, 5 and 17,
    /// and the total is 17.
    /// </summary>
    private void RecalculateDistance()
    {
        this.distance = 0F;

        for (Int32 i = 0; i < this.keys.Count; i++)
        {
            if (i == 0)
            {
                this.keys[0].SetDistance(this.distance);
            }

            if ((i + 1) < this.keys.Count)
            {
                float dist = Vector3.Distance(this.keys[i].key, this.keys[i + 1].key);

                this.distance += dist;
                this.keys[i + 1].SetDistance(this.distance);
            }
        }
    }

    public Vector3 EvaluateTime(Single t)
    {
        Int32 count = this.keys.Count;

        if (count > 1)
        {
            t = Mathf.Clamp01(t);

            // Every segment gets an equal share of t, whatever its real length. With 3 keys, step
            // is 0.5 and t=0.75 gives indexA=1, indexB=2 and time 0.5, the midpoint of the second
            // segment. At t=1, indexA clamps to the last key and time is 0.
            Single step = 1F / (count - 1);
            Int32 indexA = Mathf.Clamp(Mathf.FloorToInt(t / step), 0, count - 1);
            Int32 indexB = Mathf.Clamp(indexA + 1, 0, count - 1);

            Single time = (t - (indexA * step)) / step;
            return Vector3.Lerp(this.keys[indexA].key, this.keys[indexB].key, time);
        }
        else if (keys.Count == 1)
        {
            return this.keys[0].key;
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Samples from the far end, so t=0 yields the last key.
    /// </summary>
    public Vector3 EvaluateTimeInverse(Single t)
    {
        return this.EvaluateTime(1F - t);
    }

    public Vector3 EvaluateDistance(Single dist)
    {
        Int32 count = this.keys.Count;

        if (count > 1)
        {
            dist = Mathf.Clamp(dist, 0F, this.distance);
            // Takes the first key whose cumulative distance is past dist. With distances 0, 5, 17
            // and dist=11, indexB=2, indexA=1 and time=(11-5)/12=0.5. When dist equals the total,
            // no key is past it, so the last segment is used.
            Int32 indexB = -1;
            for (Int32 i = 0; i < this.keys.Count; i++)
            {
                if (this.keys[i].distance > dist)
                {
                    indexB = i;
                    break;
                }
            }

            if (indexB < 0)
            {
                indexB = count - 1;
            }

            Int32 indexA = Mathf.Clamp(indexB - 1, 0, count);
            Vector3CurveKey keyA = this.keys[indexA];
            Vector3CurveKey keyB = this.keys[indexB];
            Single time = (dist - keyA.distance) / (keyB.distance - keyA.distance);
            return Vector3.Lerp(keyA.key, keyB.key, time);

        }
        else if (this.keys.Count == 1)
        {
            return this.keys[0].key;
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Measures dist back from the end of the curve, so 0 yields the last key.
    /// </summary>
    public Vector3 EvaluateDistanceInvense(Single dist)
    {
        return this.EvaluateDistance(this.distance - dist);
    }

    private class Vector3CurveKey
    {
        public Vector3 key;
        public Single distance;

        public Vector3CurveKey(Vector3 key)
        {
            this.key = key;
            this.distance = 0F;
        }

        public void SetDistance(Single distance)
        {
            this.distance = distance;
        }

        public override string ToString()
        {
            return "[key=" + this.key + ", dist=" + this.distance + "]";
        }
    }
}
