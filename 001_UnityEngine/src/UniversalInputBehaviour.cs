using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Component which calls methods of <see cref="UniversalInput"/>
/// </summary>
public class UniversalInputBehaviour : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {
        UniversalInput.Update();
    }

    /// <summary>
    /// Call callback in the end of frame.
    /// </summary>
    /// <param name="callback"></param>
    public void EndOfFrame(Action callback)
    {
        if (callback != null)
        {
            StartCoroutine(EndOfFrameCoroutine(callback));
        }
    }

    private IEnumerator EndOfFrameCoroutine(Action callback)
    {
        // wait for rendering and other GUI stuff
        yield return new WaitForEndOfFrame();

        if (callback != null)
        {
            callback.Invoke();
        }
    }
}
