/*
 * Runs in edit mode too. When the screen resolution changes, it moves the left transform to the
 * camera view's left edge at the near plane and the right transform to that x negated, and sets
 * both scales to (1, 1.5, 1).
 */
using UnityEngine;

[ExecuteInEditMode]
public class BattleFadeGradients : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    private Camera cam = null;

    [SerializeField]
    private Transform left = null;

    [SerializeField]
    private Transform right = null;

    #endregion

    #region Privates

    private Vector2 lastResolution = Vector2.zero;

    #endregion

    #region Methods

    private void Update()
    {
        if (cam == null) 
        {
            return;
        }
        
        // lastResolution starts at zero, so the first Update always repositions.
        if (lastResolution.x == Screen.width && lastResolution.y == Screen.height)
        {
            return;
        }

        // Viewport (0, 0) is the bottom-left corner and only its x is used; negating it gives the
        // right edge only when the view is centred on x = 0.
        var leftTop = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));

        if (left != null)
        {
            var pos = left.position;
            pos.x = leftTop.x;
            left.position = pos;

            left.localScale = new Vector3(1, 1.5f, 1);
        }

        if (right != null)
        {
            var pos = right.position;
            pos.x = -1 * leftTop.x;
            right.position = pos;

            right.localScale = new Vector3(1, 1.5f, 1);
        }

        lastResolution = new Vector2(Screen.width, Screen.height);
    }

    #endregion
}
