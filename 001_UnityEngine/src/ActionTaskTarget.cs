/// <summary>
/// Bundles a battle slot's placeholder type with the character and placeholder object for that
/// slot. Constructors take all three, copy another target, or derive the rest from a type, a
/// character or a placeholder. The type-based ones use BattleController lookups made at
/// construction time, and the values are not refreshed later.
/// </summary>
public struct ActionTaskTarget {
	// === Members === //
	public ECharacterPlaceholderType position;
	public Character character;
	public CharacterPlaceholder placeholder;

	// === Constructor === //
	public ActionTaskTarget(ECharacterPlaceholderType position, Character character, CharacterPlaceholder placeholder) {
		this.position = position;
		this.character = character;
		this.placeholder = placeholder;
	}

	public ActionTaskTarget(ActionTaskTarget other) 
		: this(other.position, other.character, other.placeholder) {
	}

	public ActionTaskTarget(ECharacterPlaceholderType position) 
		: this(position, BattleController.GetCharacterByType(position), BattleController.GetCharacterPlaceholderByType(position)) {
	}

	public ActionTaskTarget(Character character) 
		: this(character.placeholder.placeholderType, character, character.placeholder) {
	}

	public ActionTaskTarget(CharacterPlaceholder placeholder) 
		: this(placeholder.placeholderType, BattleController.GetCharacterByType(placeholder.placeholderType), placeholder) {
	}
}
