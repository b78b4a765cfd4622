using System;
using System.Collections.Generic;
using UnityEngine;

// Name is actually pretty misleading: this class is responsible for pooling objects and handling them from pool.
// Basically, we throw some object into pool to keep and reuse it many times which reduces garbage collection and increases performance.
public class PoolObject
{
    #region Statics

    // Logger for debug.
    private static readonly Log4Unity logger = Log4Unity.GetLogger<PoolObject>();

    #endregion

    #region Privates

    // Transform object that objects from pool will be parented to.
    private Transform parent = null;

    // Custom creation method.
    private Func<UnityEngine.Object, GameObject> createInstance = null;

    #endregion

    #region Collections

    // Simple pool of objects (think of it as dictionary of lists).
    Dictionary<UnityEngine.Object, List<GameObject>> pool = new Dictionary<UnityEngine.Object, List<GameObject>>();

    #endregion

    #region Constructors

    // Pool object constructor.
    public PoolObject(Transform parent = null, Func<UnityEngine.Object, GameObject> createInstance = null)
    {
        // Instantiate using predefined method or default instantiation (if none is provided).
        this.createInstance = createInstance == null ? DefaultCreateInstance : createInstance;

        // Assign transform parent if provided.
        this.parent = parent;
    }

    #endregion

    #region Events

    public event Action<GameObject> onPreRelease;

    #endregion

    /// <summary>
    /// Resets pool. This will delete all available instances!
    /// </summary>
    public void Reset()
    {
        // Clean pools.
        foreach (List<GameObject> objects in pool.Values)
        {
            if (objects != null)
            {
                foreach (GameObject @object in objects)
                {
                    if (@object != null)
                    {
                        GameObject.Destroy(@object);
                    }
                }
            }
        }

        // Clear pool from empty ones.
        pool.Clear();
    }

    /// <summary>
    /// Gets and instance based on provided prefab from a pool.
    /// </summary>
    /// <param name="prefab">A prefab that instance is needed for.</param>
    /// <returns>A game object instance (or null, if any).</returns>
    public GameObject GetInstance(UnityEngine.Object prefab)
    {
        // Get an instance from pool (or create one!).
        GameObject go = GetInstanceToGiveOut(prefab);

        // Do any additional things to that instance outside.
        PrepareToGiveOut(go);
        
        // Return the result.
        return go;
    }

    /// <summary>
    /// Gets and instance based on provided prefab from a pool and changes its position.
    /// </summary>
    /// <param name="prefab">A prefab that instance is needed for.</param>
    /// <param name="pos">A position instance to move to.</param>
    /// <param name="rotation">A rotation instance to turn to.</param>
    /// <returns>A game object instance (or null, if any).</returns>
    public GameObject GetInstance(UnityEngine.Object prefab, Vector3 pos, Quaternion rotation)
    {
        if (prefab == null)
        {
            logger.Error("BasePool.GetInstance prefab == null!");

            // Return the result.
            return null;
        }

        // Get an instance from pool (or create one!).
        GameObject go = GetInstanceToGiveOut(prefab);

        // Do any additional things to that instance outside.
        PrepareToGiveOut(go, pos, rotation);
        
        // Return the result.
        return go;
    }

    /// <summary>
    /// Release an instance and bring it back to pool.
    /// </summary>
    /// <param name="objectToRelease">An object to return back to pool.</param>
    /// <returns>True, if it is ever successful.</returns>
    public bool Release(GameObject objectToRelease)
    {
        if (objectToRelease == null)
        {
            return false;
        }

        if (onPreRelease != null)
        {
            try
            {
                // It should be complete before HandleReturned will be called.
                onPreRelease(objectToRelease);
            }
            catch (Exception ex)
            {
                logger.Error("Exception in BasePool.onPreRelease: " + ex.Message + "\n" + ex.StackTrace);
                return false;
            }
        }

        HandleReturned(objectToRelease);
        return true;
    }
   
    /// <summary>
    /// Default instantiation method.
    /// </summary>
    /// <param name="prefab">Prefab to instantiate.</param>
    /// <returns>A game object instance (or null, if any).</returns>
    private GameObject DefaultCreateInstance(UnityEngine.Object prefab)
    {
        // Create an instance using prefab provided!
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

        // Return the result.
        return go;
    }

    /// <summary>
    /// Method to get list from pool by prefab or create an empty one.
    /// </summary>
    /// <param name="prefab">Prefab to search a list by (or create, if needed).</param>
    /// <returns>A list of objects (or created one).</returns>
    private List<GameObject> GetListForPrefab(UnityEngine.Object prefab)
    {
        // Check if a key exists.
        if (!pool.ContainsKey(prefab))
        {
            // Create a new empty list if none.
            pool[prefab] = new List<GameObject>();
        }

        // Return the result.
        return pool[prefab];
    }

    /// <summary>
    /// Method that creates a new object in the pool.
    /// </summary>
    /// <param name="prefab">A prefab that object will be created based on.</param>
    /// <returns>A created instance (or null, if none).</returns>
    private GameObject CreateNewObjectInPool(UnityEngine.Object prefab)
    {
        // Create and instance (and no, parenting doesn't make instances disabled).
        GameObject go = createInstance(prefab);
        if (go == null) return null;

        // Get list of objects to add an instance to.
        List<GameObject> list = GetListForPrefab(prefab);
        // Add an instance into that list.
        list.Add(go);
        // Get info about the size of list.
        int listSize = list.Count;

        // Warning for possible mistakes.
        if (listSize == 100 || listSize == 500 || listSize == 1000)
        {
            logger.Warning("Pool size for " + prefab.name + " prefab grew up to size of " + listSize);
        }

        // Parent the object, if needed.
        if (parent != null)
        {
            // Parent so we can see them in the hierarchy when reloading scenes.
            go.transform.SetParent(parent, true);
        }

        // Return the result.
        return go;
    }

    /// <summary>
    /// Method that returns an instance that is available for painless pooling.
    /// </summary>
    /// <param name="prefab">A prefab that an instance will be searched.</param>
    /// <returns>Result of operation (or generated object).</returns>
    private GameObject GetInstanceToGiveOut(UnityEngine.Object prefab)
    {
        // Check if prefab is specified.
        if (prefab == null)
        {
            logger.Error("Trying to instantiate null!");
            return null;
        }

        // Get list of objects to search through.
        List<GameObject> list = GetListForPrefab(prefab);

        // Launch a migration mode marker.
        bool migrationMode = false;

        // The object to give out.
        GameObject giveMeThis = null;

        // Search through list of objects to get an object to use.
        foreach (var go in list)
        {
            // Check EDGE case.
            if (go == null && !migrationMode)
            {
                logger.Error("Found destroyed object in the pool! prefab.name = " + prefab.name);
                // Trigger a migration mode, so we can remove destroyed objects from the list in a loop.
                migrationMode = true;
            }
            else if (go != null && !go.activeSelf)
            {
                giveMeThis = go;
                break;
            }
        }

        // Launch a migration mode (for EDGE case).
        if (migrationMode)
        {
            list.RemoveAll((x) => x == null);
        }

        // Return the result
        return (giveMeThis != null) ? giveMeThis : CreateNewObjectInPool(prefab);
    }

    /// <summary>
    /// Prepares object when its given out from the pool (default).
    /// </summary>
    /// <param name="go">A GO to prepare.</param>
    private void PrepareToGiveOut(GameObject go)
    {
        // Basic checks.
        if (go == null)
        {
            return;
        }


        // Check if this instance is a target to pooling.
        if (go.GetComponent<IPoolObject>() != null)
        {
            go.GetComponent<IPoolObject>().OnCreateFromPool();
        }

        
        // Check if this instance has rigid body component.
        if (go.GetComponent<Rigidbody>() != null)
        {
            go.GetComponent<Rigidbody>().velocity = Vector3.zero;
            go.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }

        // Check if this instance has particle system component.
        if (go.GetComponent<ParticleSystem>() != null)
        {
            go.GetComponent<ParticleSystem>().Play(true);
        }
        foreach (var ps in go.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play(true);
        }
        
        // Make it inactive first, so we are possible to call 'Awake'.
        if (go.activeSelf)
        {
            go.SetActive(false);
        }

        // Now make it active, so 'Awake' and 'OnEnable' methods are possible to call.
        if(!go.activeSelf)
        {
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Prepares object when its given out from the pool.
    /// </summary>
    /// <param name="go">A GO to prepare.</param>
    /// <param name="pos">A position that this game object will be moved to.</param>
    /// <param name="rotation">A rotation that this game object will be turned to.</param>
    private void PrepareToGiveOut(GameObject go, Vector3 pos, Quaternion rotation)
    {
        // Basic checks.
        if (go == null)
        {
            return;
        }

        // Move object to a needed position.
        go.transform.position = pos;
        go.transform.rotation = rotation;

        // Call default method.
        PrepareToGiveOut(go);
    }


    /// <summary>
    /// Handles event from script that works in the scene.
    /// </summary>
    /// <param name="go">An object that scripts wants to return to the pool.</param>
    private void HandleReturned(GameObject go)
    {
        // Check if this instance is something that is able to be pooled...
        if (go.GetComponent<IPoolObject>() != null)
        {
            go.GetComponent<IPoolObject>().OnReleaseToPool();
        }

        // Reset sprite animation state
        if (go.GetComponent<SpriteAnimator>() != null)
        {
            go.GetComponent<SpriteAnimator>().Reset();
        }

        // Check if this instance has particle system component.
        if (go.GetComponent<ParticleSystem>() != null)
        {
            go.GetComponent<ParticleSystem>().Clear(true);
        }
        foreach (var ps in go.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Clear(true);
        }

        // Deactivate it instead of destroying it.
        go.SetActive(false);
        // Make sure to reset its position to make sure it will be in the right place when spawned.
        go.transform.position = Vector3.zero;
    }
}
