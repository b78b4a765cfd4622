using System.Collections.Generic;

/// <summary> The enemies a map battle will spawn, before they get health. </summary>
public class TeamInfoTemplate
{
	public List<CharacterIdAndPlaceholder> ids { get; private set; }

	public TeamInfoTemplate(List<CharacterIdAndPlaceholder> ids)
	{
		this.ids = new List<CharacterIdAndPlaceholder>(ids);
	}

	public TeamInfoTemplate(List<CharacterId> ids)
	{
		this.ids = new List<CharacterIdAndPlaceholder>();
		for (int i = 0; i < ids.Count; i++)
		{
			this.ids.Add(new CharacterIdAndPlaceholder(ids[i], ECharacterPlaceholderSubtype.UNDEFINED));
		}
	}
}
