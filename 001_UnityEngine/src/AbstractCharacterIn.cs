/*
 * Character view that is bound to a CharacterEntity and CharacterInfo by Setup, shows church
 * banter, and walks to a point as a coroutine. AutoMove keeps one tracked move coroutine, stopping
 * the previous one first. The move faces the destination, plays move_in while moving, returns to
 * idle, then steps the caller's callback enumerator to its end.
 */
using System.Collections;
using UnityEngine;

public abstract class AbstractCharacterIn : AbstractBaseCharacterIn {
	// === Members === //
	Coroutine coroutine;

	// === Properties === //
	public CharacterEntity characterEntity { get; private set; }
	public CharacterInfo characterInfo { get; private set; }
	public string debugName {
		// Needs Setup to have run first; characterInfo is null before Setup and after OnDestroy.
		get { return name + "(id=" + characterInfo.baseId + ")"; }
	}

	// === Unity === //
	protected override void Awake() {
		base.Awake();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		characterEntity = null;
		characterInfo = null;
	}

	// === Virtual === //
	public virtual void Setup(CharacterEntity characterEntity, CharacterInfo characterInfo) {
		this.characterEntity = characterEntity;
		this.characterInfo = characterInfo;
		if (spriteAnimator != null) {
			spriteAnimator.Play("idle", null);
		}
	}

	// === Public === //
	public override void ShowBanter(EGlobalStateType state) {
		base.ShowBanter(state);
		switch (state) {	
			case EGlobalStateType.CHURCH:
				ChurchController.Banter.ShowBanter(characterEntity.ChurchPhrases, new CharacterInBanterPosition(this));
				break;
			default:
				// Only the CHURCH state shows banter; any other state is only logged.
				logger.Error("ShowBanter: unsupported state for " + typeof(NPCInChurch).Name);
				break;
		}
	}

	public void SetSortingOrder(int sortingOrder) {
		// Relies on spriteRenderer having been found in Awake.
		spriteRenderer.sortingOrder = sortingOrder;
	}

	public void AutoMove(Vector3 destination, Enumerators.SpeedInfo speedInfo, IEnumerator callback) {
		if (coroutine != null) {
			// A stopped move never runs its callback, and the character stays where it was
			// stopped.
			StopCoroutine(coroutine);
			coroutine = null;
		}
		coroutine = StartCoroutine(AutoMoveCoroutine(destination, speedInfo, callback));
	}
		
	public IEnumerator AutoMoveCoroutine(Vector3 destination, Enumerators.SpeedInfo speedInfo, IEnumerator callback) {
		// Facing is decided once, at the start of the move.
		var flipX = CalculateLookAt(destination);
		return MoveCoroutine(flipX, destination, speedInfo, callback);
	}

	public IEnumerator MoveCoroutine(bool flipX, Vector3 destination, Enumerators.SpeedInfo speedInfo, IEnumerator callback) {
		var srcPos = transform.position;
		if (spriteAnimator != null) {
			spriteAnimator.flipX = flipX;
			spriteAnimator.Play("move_in", null);
		}
		yield return Enumerators.Move(transform, speedInfo, transform.position, destination);
		if (spriteAnimator != null) {
			spriteAnimator.Play("idle", null);
		}
		if (callback != null) {
			// Values the callback yields are discarded; each of its steps just waits one frame.
			while (callback.MoveNext()) {
				yield return null;
			}
		}
		// Clears the handle so a later AutoMove does not try to stop a finished coroutine.
		coroutine = null;
	}

	public bool CalculateLookAt(Vector3 worldPos) {
		// Equal x keeps the current facing; otherwise it flips when the point lies to the left.
		// Example: standing at x=3 and looking at x=1 gives true.
		if (transform.position.x == worldPos.x) {
			return flipX;
		}
		return (transform.position.x > worldPos.x);
	}

	public void LookAt(Vector3 worldPos) {
		flipX = CalculateLookAt(worldPos);
	}
}
