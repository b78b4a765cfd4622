/*
 * Base MonoBehaviour whose AddSubController creates a child GameObject named by TypeOf<T>.Name,
 * zeroes its local position, sets unit local scale and attaches a new T.
 */
using UnityEngine;

public abstract class AbstractStateController : MonoBehaviour
{
    #region Constructor

    protected AbstractStateController() { }

    #endregion

    #region Methods

    protected T AddSubController<T>() where T : Component
    {
        var subController = new GameObject(TypeOf<T>.Name);
        subController.transform.SetParent(transform);
        subController.transform.localPosition = Vector3.zero;
        subController.transform.localScale = Vector3.one;
        return subController.AddComponent<T>();
    }

    #endregion
}
