/*
 * Visual base for a character object. Awake finds a sprite animator and collects child transforms
 * whose names end in "_SOCKET" into a name lookup. Each frame, Update pushes the greyscale and
 * blink values onto the sprite renderer through a MaterialPropertyBlock. Socket positions are
 * mirrored on x when the sprite is flipped, so attach points follow the facing.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractBaseCharacterIn : AbstractObjectIn {
	[SerializeField]
	protected SpriteAnimator3000 spriteAnimator;

	private MaterialPropertyBlock propBlock;
	private bool propBlockGreyscale;
	private float propBlockBlink;
	protected readonly Dictionary<string, Transform> socketsDict = new Dictionary<string, Transform>();

	// === Properties === //
	public bool flipX {
		// Reads false and ignores writes when no animator was found.
		get {
			if (spriteAnimator != null) {
				return spriteAnimator.flipX;
			}
			return false;
		}
		set {
			if (spriteAnimator != null) {
				spriteAnimator.flipX = value;	
			}
		}
	}

	public bool flipY {
		get {
			if (spriteAnimator != null) {
				return spriteAnimator.flipY;
			}
			return false;
		}
		set {
			if (spriteAnimator != null) {
				spriteAnimator.flipY = value;
			}
		}
	}

	protected override void Awake() {
		base.Awake();
		if (spriteAnimator == null) {
			spriteAnimator = this.GetComponentInHierarchy<SpriteAnimator3000>();
		}
		if (propBlock == null) {
			propBlock = new MaterialPropertyBlock();
		}
		var childs = Utils.FindChilds<Transform>(transform, name => name.EndsWith("_SOCKET"));
		foreach (var child in childs) {
			Transform childTransform;
			// Only the first transform with a given name is kept; later duplicates are skipped.
			if (!socketsDict.TryGetValue(child.name, out childTransform)) {
				childTransform = child;
				socketsDict.Add(child.name, childTransform);
			}
		}
		// удаляем это, пока используем в префабах для тестов
		gameObject.RemoveComponent<Character>();
		gameObject.RemoveComponent<Audio>();
		gameObject.RemoveComponent<AudioSource>();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}

	protected override void Update() {
		base.Update();
		if (spriteRenderer == null) {
			return;
		}
		// The renderer's current block is read first, so other properties already on it survive;
		// only greyscale and blink are overwritten.
		spriteRenderer.GetPropertyBlock(propBlock);
		Greyscale.SetGreyscalePropertyBlock(propBlock, propBlockGreyscale);
		Greyscale.SetBlinkPropertyBlock(propBlock, propBlockBlink);
		spriteRenderer.SetPropertyBlock(propBlock);
	}

	// === Public === //
	public bool GetSocketLocalPosition(string name, out Vector3 position) {
		// This local shadows the component's transform inside this method.
		Transform transform;
		if (socketsDict.TryGetValue(name, out transform)) {
			if (transform != null) {
				position = transform.localPosition;
				// Mirrors the offset when flipped: a socket at local (0.5,1,0) gives (-0.5,1,0).
				if (flipX) {
					position.x = -position.x;
				}
				return true;
			}
			position = Vector3.zero;
			return false;
		}
		position = Vector3.zero;
		return false;
	}

	public bool GetSocketWorldPosition(string name, out Vector3 position) {
		Vector3 localPosition;
		if (GetSocketLocalPosition(name, out localPosition)) {
			// Treats the socket's local position as relative to this object's own transform.
			position = transform.TransformPoint(localPosition);
			return true;
		}
		position = Vector3.zero;
		return false;
	}
}
