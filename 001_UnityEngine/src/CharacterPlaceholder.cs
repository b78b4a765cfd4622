/*
 * A battle-field spot that announces itself through the static onCreated and onDestroyed events.
 * It only stores the selection state that others set on it. Whether it is occupied is asked of
 * BattleController by its placeholder type.
 */
using System;
using UnityEngine;

// A place on the battle field a character stands on; it lights up when it can be targeted.
public class CharacterPlaceholder : MonoBehaviour
{
	public static Action<CharacterPlaceholder> onCreated;
	public static Action<CharacterPlaceholder> onDestroyed;

	/// <summary>
	/// This offset is zero, so characterPosition equals the transform's position.
	/// </summary>
	private static readonly Vector3 CHARACTER_OFFSET = Vector3.zero;

	[SerializeField]
	private ECharacterPlaceholderType _placeholderType;

	public ECharacterPlaceholderType placeholderType { get { return _placeholderType; } }
	public ECharacterPlaceholderSelection selection { get; private set; }
	public bool isLeft { get { return placeholderType.IsLeft(); } }
	public bool isRight { get { return placeholderType.IsRight(); } }
	public Vector3 characterPosition { get { return GetCharacterPosition(transform.position); } }

	public static Vector3 GetCharacterPosition(Vector3 worldPosition)
	{
		return worldPosition + CHARACTER_OFFSET;
	}

	private void Start()
	{
		// Raised in Start rather than Awake, so listeners added during other objects' Awake still
		// receive it.
		if (onCreated != null)
		{
			onCreated(this);
		}
	}

	private void OnDestroy()
	{
		if (onDestroyed != null)
		{
			onDestroyed(this);
		}
	}

	public bool IsEmpty()
	{
		return BattleController.GetCharacterByType(placeholderType) == null;
	}

	public void Select(ECharacterPlaceholderSelection selection)
	{
		this.selection = selection;
	}

	public void Deselect()
	{
		selection = ECharacterPlaceholderSelection.NONE;
	}
}
