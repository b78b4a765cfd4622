/*
 * Spawns pooled visual effects from an entity id, a resource name or a prefab, plays their sprite
 * animation or particle system, and schedules their return to the pool after a lifetime. The id
 * and string overloads load the prefab and, when no lifetime is given, estimate one from the
 * prefab before reaching the GameObject overload. That overload does the pooling and playback and
 * wraps the result in a VFX value. GetOrCreateVFX hands out an instance without a timed release
 * and leaves ReleaseVFX to the caller. CloudAnimationHolder separately drifts a sprite between
 * random nearby points.
 */
using UnityEngine;
using UnityEngine.Assertions;

//gives Id, return VFX structure

public abstract class AbstractVFXController : MonoBehaviour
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
	public VFX ShowVFX( int entityId, Vector3 worldPos, Quaternion worldRot )
	{
		VFXEntity vfxEntity = GameDictionaries.GetEntityById< int, VFXEntity >( entityId );
		if ( vfxEntity == null ) {
			logger.Error( "ShowVFX: can't find vfxEntity with id=" + entityId );
			return VFX.empty;
		}

		// Seven arguments bind to the overload that estimates the lifetime, because C# prefers the
		// candidate that needs no default for lifeTime; the entity's stored mask is cast to the
		// enum.
		return ShowVFX(	vfxEntity.PrefabName,
						vfxEntity.AnimationName,
						( EVFXConfigurationMask ) vfxEntity.ConfigurationMask,
						null, //flip
						null, //overrideFlip
						worldPos, worldRot );
	}

	//V3
	public VFX ShowVFX(	string prefabName, string anim, EVFXConfigurationMask configMask,
						bool? flip, bool? overrideFlip,
						Vector3 worldPos, Quaternion worldRot )
	{
		if ( !string.IsNullOrEmpty( prefabName ) ) {
			GameObject prefab = ( GameObject ) Resources.Load( prefabName );
			if(prefab != null)
			{				
				// Lifetime sources in order: the SpriteAnimator clip length, then the
				// SpriteAnimator3000 clip length, both only when anim is set; otherwise the
				// particle system length plus one second, so a reported 2.5 gives 3.5.
				float lifeTime = 1f;
				bool found = false;
				if ( !found && !string.IsNullOrEmpty( anim ) )
				{
					SpriteAnimator spriteAnimator = prefab.GetComponent< SpriteAnimator >();
					if ( spriteAnimator != null )
					{
						if ( overrideFlip.HasValue ) {
							flip = overrideFlip.Value;
						}
						if ( flip.HasValue )
						{
							spriteAnimator.Flip( flip.Value );
						}
						lifeTime = spriteAnimator.GetLength( anim );
						found = true;
					}
				}

				if ( !found && !string.IsNullOrEmpty( anim ) )
				{
					SpriteAnimator3000 spriteAnimator = prefab.GetComponent< SpriteAnimator3000 >();
					if ( spriteAnimator != null )
					{
						lifeTime = spriteAnimator.GetClipLength( anim );
						found = true;
					}
				}

				if ( !found )
				{
					lifeTime = Utils.GetParticleSystemLength( prefab ) + 1f;
					found = true;
				}

				return ShowVFX(	prefab, anim, configMask,
								flip, overrideFlip,
								worldPos, worldRot,
								lifeTime );
			}

			// A name that loads nothing is logged, while an empty name returns VFX.empty without
			// logging.
			logger.Error( "vfx prefab is null in path=" + prefabName );
			return VFX.empty;
		}
		return VFX.empty;
	}

 	//V2
	public VFX ShowVFX( int entityId, EVFXConfigurationMask configMask,
						bool? flip, bool? overrideFlip,
						Vector3 worldPos, Quaternion worldRot,
						float lifeTime = 1f )
	{
		// Unlike the other id overload, this one uses the caller's mask and flip flags, and
		// lifeTime defaults to one second instead of being estimated.
		VFXEntity vfxEntity = GameDictionaries.GetEntityById< int, VFXEntity >( entityId );
		if ( vfxEntity == null )
		{
			logger.Error( "ShowVFX: can't find vfxEntity with id=" + entityId );
			return VFX.empty;
		}

		return ShowVFX(	vfxEntity.PrefabName,
						vfxEntity.AnimationName,
						configMask,
						flip, overrideFlip,
						worldPos, worldRot,
						lifeTime );
	}



	//V3
	public VFX ShowVFX( string prefabName, string anim, EVFXConfigurationMask configMask,
						bool? flip, bool? overrideFlip,
						Vector3 worldPos, Quaternion worldRot,
						float lifeTime = 1f )
	{
		if ( !string.IsNullOrEmpty( prefabName ) )
		{
			GameObject prefab = ( GameObject ) Resources.Load( prefabName );
			// A prefab that fails to load reaches the next overload as null, which logs it and
			// returns VFX.empty.
			return ShowVFX( prefab, anim, configMask, flip, overrideFlip, worldPos, worldRot, lifeTime );
		}
		return VFX.empty;
	}

	//V3
	public VFX ShowVFX( GameObject prefab, string anim, EVFXConfigurationMask configMask,
						bool? flip, bool? overrideFlip,
						Vector3 worldPos, Quaternion worldRot,
						float lifeTime )
	{
		if ( prefab == null)
		{
			logger.Error( "ShowVFX: prefab is null" );
			return VFX.empty;
		}
			
		// The instance goes back to the pool by itself after lifeTime seconds, so callers need not
		// release it.
		GameObject vfxObject = pool.GetInstanceAndReleaseAfter( prefab, worldPos, worldRot, lifeTime ) ;

		SpriteAnimator spriteAnimator = vfxObject.GetComponent< SpriteAnimator >();
		if ( spriteAnimator != null )
		{
			// overrideFlip takes precedence over flip, and InvertFlip in the mask negates the
			// result, so flip true with InvertFlip set gives false; with both flags null the
			// animator's flip is left as it is.
			if ( overrideFlip.HasValue ) {
				flip = overrideFlip.Value;
			}
			if ( flip.HasValue ) {
				bool flipValue = flip.Value;
				if( configMask.Has( EVFXConfigurationMask.InvertFlip ) ) {
					flipValue = !flipValue;
				}
				spriteAnimator.Flip( flipValue );
			}
			spriteAnimator.Play( anim );
		}

		// This is checked independently of SpriteAnimator, so an object with both components gives
		// both the same flip value and plays anim on both.
		SpriteAnimator3000 spriteAnimator3000 = vfxObject.GetComponent< SpriteAnimator3000 >();
		if ( spriteAnimator3000 != null )
		{
			if ( overrideFlip.HasValue )
			{
				flip = overrideFlip.Value;
			}
			if ( flip.HasValue )
			{
				bool flipValue = flip.Value;
				if ( configMask.Has( EVFXConfigurationMask.InvertFlip ) )
				{
					flipValue = !flipValue;
				}
				spriteAnimator3000.flipX = flipValue;
			}
			spriteAnimator3000.Play( anim );
		}

		ParticleSystem particleSystem = vfxObject.GetComponent< ParticleSystem >();
		if ( particleSystem != null ) {
			particleSystem.Play( true );
		}

		// The VFX records the prefab's local scale, not the instance's.
		return new VFX( vfxObject, lifeTime, prefab.transform.localScale );
	}

	//V2
	public GameObject GetOrCreateVFX( int entityId, Vector3 worldPos, Quaternion worldRot )
	{
		// Returns a pooled instance with no timed release; pass it to ReleaseVFX when done.
		VFXEntity vfxEntity = GameDictionaries.GetEntityById< int, VFXEntity >(entityId );
		if ( vfxEntity == null ) {
			logger.Error( "GetOrCreateVFX: can't find vfxEntity with id=" + entityId );
			return null;
		}

		return GetOrCreateVFX( vfxEntity.PrefabName, worldPos, worldRot );
	}

	//V3
	public GameObject GetOrCreateVFX( string prefabName, Vector3 worldPos, Quaternion worldRot )
	{
		if ( string.IsNullOrEmpty( prefabName ) ) {
			return null;
		}
				
		GameObject prefab = ( GameObject ) Resources.Load( prefabName );
		if ( prefab == null )
		{
			logger.Error( "GetOrCreateVFX: prefab is null for prefabName " + prefabName );
			return null;
		}
		
		return GetOrCreateVFX( prefab, worldPos, worldRot );
	}

	//V3
	public GameObject GetOrCreateVFX( GameObject prefab, Vector3 worldPos, Quaternion worldRot )
	{
		if ( prefab == null )
		{
			logger.Error( "GetOrCreateVFX: prefab is null" );
			return null;
		}
		return pool.GetInstance( prefab, worldPos, worldRot );
	}

	public bool ReleaseVFX( GameObject vfx )
	{
		return pool.Release( vfx );
	}
}

/// <summary>
/// Moves a sprite in legs between random points within animSize of its starting local position.
/// Each leg lasts a Randomx.Range time between animDurationMin and animDurationMax.
/// </summary>
public class CloudAnimationHolder
{
	private SpriteRenderer sprite			= null;
	private float animDurationMin			= 0f;
	private float animDurationMax			= 0f;
	private float animSize					= 0f;
	private Vector3 originLocalPosition 	= Vector3.zero;
	private Vector3 lastLocalPosition		= Vector3.zero;
	private Vector3 nextLocalPosition		= Vector3.zero;
	private float nextDuration				= 0f;
	private float nextAnimTime 				= 0f;

	public CloudAnimationHolder( SpriteRenderer sprite, float animDurationMin, float animDurationMax, float animSize )
	{
		this.sprite = sprite;
		this.animDurationMin = animDurationMin;
		this.animDurationMax = animDurationMax;
		this.animSize = animSize;
		originLocalPosition = sprite.transform.localPosition;

		lastLocalPosition = originLocalPosition;
		nextLocalPosition = originLocalPosition;
		nextDuration = animDurationMax;
		// Starts at zero, so the first Update once game time has advanced picks a new target.
		nextAnimTime = 0f;
	}

	public void Update( float deltaTime )
	{
		bool isVisible =  sprite != null && sprite.enabled;
		if ( isVisible )
		{
			// A new leg starts from wherever the sprite currently is, so it does not jump even
			// after being hidden past the previous leg's end.
			if ( Time.time > nextAnimTime )
			{
				Vector2 pos = Randomx.insideUnitCircle * animSize;
				lastLocalPosition = sprite.transform.localPosition;
				nextDuration = Randomx.Range( animDurationMin, animDurationMax );
				nextLocalPosition = originLocalPosition + new Vector3( pos.x, pos.y, 0 );
				nextAnimTime = Time.time + nextDuration;
			}
			
			// The fraction of the leg elapsed: with nextDuration 2 and 0.5 s left, 1 - 0.5/2 =
			// 0.75.
			float lerpValue = Mathf.Clamp01( 1f - ( nextAnimTime - Time.time ) / nextDuration );
			sprite.transform.localPosition =  Vector3.Lerp( lastLocalPosition, nextLocalPosition, lerpValue );
		}
	}
}
