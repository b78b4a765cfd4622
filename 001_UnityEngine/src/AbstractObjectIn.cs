/*
 * Base MonoBehaviour for scene objects: a logger created on first use, a sprite renderer lookup in
 * Awake, and empty virtual hooks for update, selection and banter.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractObjectIn : MonoBehaviour {
	// === Members === //
	private Log4Unity _logger;

	[SerializeField]
	protected SpriteRenderer spriteRenderer;

	// === Properties === //
	protected Log4Unity logger {
		get {
			if (_logger == null) {
				_logger = Log4Unity.GetLogger(GetType());
			}
			return _logger;
		}
	}

	public List<SpriteRenderer> spriteRenderers { get; private set; }

	// === Unity === //
	protected virtual void Awake() {
		if (spriteRenderer == null) {
			// A serialized renderer wins; the hierarchy is searched only when none was assigned.
			spriteRenderer = this.GetComponentInHierarchy<SpriteRenderer>();
		}
		// Refilled on every Awake, whether or not spriteRenderer was serialized.
		spriteRenderers = this.GetComponentsInHierarchy<SpriteRenderer>();
	}

	protected virtual void OnDestroy() {
		
	}

	// === Public === //
	public void DestroySelf() {
		UnityEngine.Object.Destroy(gameObject);
	}

	// === Virtual === //
	protected virtual void Update() {
	}

	public virtual void Select(ECharacterSelection selection) {
	}

	public virtual void ShowBanter(EGlobalStateType state) {
	}
}
