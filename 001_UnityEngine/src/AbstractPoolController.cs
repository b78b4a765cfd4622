/*
 * Wraps one PoolObject rooted at this component's transform and gates every request on an active
 * flag. Awake builds the pool and activates it, so other components can request instances from
 * their own Awake or Start, and OnDestroy deactivates it and resets the pool. While inactive, each
 * public method returns null or false, or does nothing. Delayed releases run as coroutines on this
 * MonoBehaviour and call the pool directly once the wait ends.
 */
using System.Collections;
using UnityEngine;
using Object=UnityEngine.Object;

public class AbstractPoolController : MonoBehaviour
{
    private bool        	isActive;
    private Log4Unity _logger;
    /// <summary>
    /// Created on first use with GetType(), so a subclass logs under its own type name.
    /// </summary>
    public Log4Unity logger
    {
        get
        {
            if( _logger == null )
            {
                _logger = Log4Unity.GetLogger(GetType());
            }
            return _logger;
        }
    }
	
	private PoolObject pool;

    private void Awake() //NOTE: initialize in Awake because we need it in other Monobehavious in Awake/Start
    {
		pool = new PoolObject( transform, null );
        Activate();
    }

    private void OnDestroy()
    {
        Deactivate();
    }

    public bool IsActive { get { return isActive; } }
	
	/// <summary>
	/// Returns default(T) when the request was ignored or produced no object; otherwise T is looked
	/// up on the instance's own GameObject only.
	/// </summary>
	public T GetInstance<T>( Object prefab )
    {
        GameObject go = GetInstance( prefab );
        if ( go == null )
        {
            return default( T );
        }
        return go.GetComponent<T>();
    }

	public GameObject GetInstance( Object prefab )
    {
		if ( IsIgnoringRequests() )
		{
			logger.Debug( "IsIgnoringRequests == true" );
			return null;
		}
        return pool.GetInstance( prefab );
    }

    public GameObject GetInstance( Object prefab, Vector3 pos, Quaternion rotation )
    {
        if ( IsIgnoringRequests() )
        {
            return null;
        }
        return pool.GetInstance( prefab, pos, rotation );
    }

    /// <summary>
    /// Takes an instance and hands it straight back to the pool; nothing is returned to the caller.
    /// </summary>
    public void GetInstanceAndReleaseNow( Object prefab )
	{
		if ( IsIgnoringRequests() )
		{
			return;
		}
		GameObject go = pool.GetInstance( prefab );
		if ( go != null )
		{
			pool.Release( go );
		}
	}

	public GameObject GetInstanceAndReleaseAfter( Object prefab, Vector3 pos, Quaternion rotation, float releaseAfterSeconds )
	{
		if ( IsIgnoringRequests() )
		{
			return null;
		}
		GameObject go = pool.GetInstance( prefab, pos, rotation );
		StartCoroutine( Release( go, releaseAfterSeconds ) );
		return go;
	}

	public void ReleaseAll()
	{
		if ( IsIgnoringRequests() )
		{
			return;
		}
		pool.Reset();
	}

	public bool Release( GameObject objectToRelease )
	{
		if ( IsIgnoringRequests() )
		{
			return false;
		}
		return pool.Release( objectToRelease );
	}

	public void ReleaseDelayed( GameObject objectToRelease, float releaseAfterSeconds )
	{
		if ( IsIgnoringRequests() )
		{
			return;
		}
		StartCoroutine( Release( objectToRelease, releaseAfterSeconds ) );
	}

	/// <summary>
	/// Calls pool.Release directly, so the active check is not repeated after the wait.
	/// </summary>
	private IEnumerator Release( GameObject objectToRelease, float delaySeconds )
	{
		yield return new WaitForSeconds( delaySeconds );
		pool.Release( objectToRelease );
	}

    private bool IsIgnoringRequests()
    {
        return !isActive;
    }

    private void Activate()
    {
        if( isActive )
        {
            logger.Warning("PoolController activated while being active");
            return;
        }
        isActive = true;
		logger.Debug( "PoolController activated successful" );
    }

    private void Deactivate()
    {
        // Warns on a repeated call but still clears the flag and resets the pool.
        if( !isActive )
        {
            logger.Warning( "PoolController deactivated while being inactive" );
        }
        isActive = false;
		pool.Reset();
    }
}
