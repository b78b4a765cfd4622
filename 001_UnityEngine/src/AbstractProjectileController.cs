/*
 * Resolves a projectile from an entity id, an entity, a resource name or a prefab, with each
 * overload narrowing to the next, and takes the instance from the pool the subclass supplies. A
 * failed lookup at any step is logged and yields null. Releasing returns the object to the same
 * pool.
 */
using UnityEngine;

public abstract class AbstractProjectileController : MonoBehaviour
{
	private		Log4Unity _logger;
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
	protected abstract AbstractPoolController pool { get; }

	//V2
	public GameObject GetOrCreateProjectile( int entityId, Vector3 worldPos, Quaternion worldRot )
	{
		ProjectileEntity entity = GameDictionaries.GetEntityById<int, ProjectileEntity>( entityId );
		if ( entity == null )
		{
			logger.Error( "GetOrCreateProjectile: can't find " + TypeOf< ProjectileEntity >.Name + " with id=" + entityId );
			return null;
		}
		return GetOrCreateProjectile( entity, worldPos, worldRot );
	}

	//V3
	public GameObject GetOrCreateProjectile( ProjectileEntity entity, Vector3 worldPos, Quaternion worldRot )
	{
		if ( entity == null )
		{
			logger.Error( "GetOrCreateProjectile: entity of type " + TypeOf< ProjectileEntity >.Name + " is null" );
			return null;
		}

		return GetOrCreateProjectile( entity.PrefabName, worldPos, worldRot );
	}

	public GameObject GetOrCreateProjectile( string prefabName, Vector3 worldPos, Quaternion worldRot )
	{
		if ( string.IsNullOrEmpty( prefabName ) )
		{
			return null;
		}

		// This is a direct cast, so an asset at this path that is not a GameObject throws
		// InvalidCastException instead of giving null.
		GameObject prefab = ( GameObject ) Resources.Load( prefabName );
		if ( prefab == null )
		{
			logger.Error( "GetOrCreateProjectile: prefab is null for prefabName " + prefabName );
			return null;
		}

		return GetOrCreateProjectile( prefab, worldPos, worldRot );
	}
	
	public GameObject GetOrCreateProjectile( GameObject prefab, Vector3 worldPos, Quaternion worldRot )
	{
		if ( prefab == null )
		{
			logger.Error( "GetOrCreateProjectile: prefab is null" );
			return null;
		}
		// Also returns null when the pool controller is inactive.
		return pool.GetInstance( prefab, worldPos, worldRot );
	}

	public bool ReleaseProjectile( GameObject projectile )
	{
		// Also returns false when the pool controller is inactive.
		return pool.Release( projectile );
	}
}
