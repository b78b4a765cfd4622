/*
 * Reparents a given GameObject under the inspector-assigned holder, with local position reset to
 * zero and local scale to one; null is ignored.
 */
using UnityEngine;


public class BattleHolder : MonoBehaviour
{
    #region Inspector properties

    [SerializeField]
    private Transform holder = null;

    #endregion

    #region Methods

    public void Add(GameObject go)
    {
        if (go == null) 
        {
            return;
        }

        go.transform.SetParent(holder);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;      
    }

    #endregion
}
