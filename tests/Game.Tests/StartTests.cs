/*
 * Adds the sequence controller as the first scene would. It checks that the dictionaries are
 * loaded after one frame and that the menu state is active within 300 frames plus 60 more.
 */
using Xunit;
using UnityEngine;

public class StartTests
{
	[Fact]
	public void StartSequenceRunsThePreloaderIntoTheMenu()
	{
		TestGame.Reset();
		new GameObject(TypeOf<GlobalSequenceController>.Name).AddComponent<GlobalSequenceController>();

		TestGame.Frames(1);
		Assert.True(GameDictionaries.GetAllDictionaryObjects<int, CharacterEntity>().Count > 0);

		for (int i = 0; i < 300 && GlobalSequenceController.GetCurrentState().id != EGlobalStateType.MENU; i++)
		{
			TestGame.Frames(1);
		}
		TestGame.Frames(60);

		IGlobalState state = GlobalSequenceController.GetCurrentState();
		Assert.Equal(EGlobalStateType.MENU, state.id);
		Assert.Equal(EGlobalStateActivateType.ACTIVE, state.activeType);
	}
}
