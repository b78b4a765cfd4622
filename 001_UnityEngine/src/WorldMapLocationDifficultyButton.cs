/*
 * Difficulty entry on a location window. SetupDifficulty records the location and level, resolves
 * the boss name at level 1, greys the visuals and relabels the button when the level is not
 * opened, and rewires the click. TryRunIconAnimation starts the boss icon animation at most once
 * and uses the result enum to report why it could not.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Coffee.UIExtensions;

/// <summary>
/// Outcome of TryRunIconAnimation; only SUCCESS means the animation started.
/// </summary>
public enum EWorldMapLocationDifficultyButtonAnimationResult
{
	SUCCESS = 0,
	ALREADY_PLAYING,
    NOT_AVAILABLE,
}

public class WorldMapLocationDifficultyButton : AbstractUIItem
{
	[SerializeField] private string bossIconAnimationName = "run";
	[SerializeField] private UIEffect[] greyscaleEffects = null;
	[SerializeField] private LocalizedText bossNameLabel = null;
	[SerializeField] private Image background = null;
	[SerializeField] private Image bossIcon = null;
	[SerializeField] private ImageAnimator bossIconAnimator = null;
	[SerializeField] private Button button = null;
	[SerializeField] private LocalizedText buttonLabel = null;

	/// <summary>
	/// Set only when an animation starts and cleared only by Show or Hide, so TryRunIconAnimation
	/// keeps answering ALREADY_PLAYING until one of those runs.
	/// </summary>
	private bool isBossIconAnimationPlaying;

	public int locationId { get; private set; }
	public int locationLevel { get; private set; }
	public string bossNameLocaleKey { get; private set; }

	public bool isLocationOpened { get; private set; }
	public bool isLocationCompleted { get; private set; }

	public void Show()
	{
		isBossIconAnimationPlaying = false;

		if (bossIconAnimator != null)
		{
			// The animator is reset on every show, together with the playing flag.
			bossIconAnimator.Reset();
		}

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		isBossIconAnimationPlaying = false;
		gameObject.SetActive(false);
	}

	public void SetupDifficulty(int locationId, int locationLevel, LocationDifficultyEntity currentEntity, Action<WorldMapLocationDifficultyButton> callback)
	{
		this.locationId = locationId;
		this.locationLevel = locationLevel;

		// The boss is looked up by its base id at level 1; with no difficulty entity or no match,
		// the name key becomes empty.
		var bossEntity = (currentEntity != null) ? GameDictionaries.GetCharacterEntityByBaseIdAndLevel(currentEntity.BossId, 1) : null;
		bossNameLocaleKey = (bossEntity != null) ? bossEntity.NameLocaleKey : string.Empty;

		if (bossNameLabel != null)
		{
			bossNameLabel.LocaleKey = bossNameLocaleKey;
		}

		isLocationOpened = GamerController.gamer.actsInfo.IsLocationOpened(locationId, locationLevel);
		isLocationCompleted = GamerController.gamer.actsInfo.IsLocationCompleted(locationId, locationLevel);
        // Tone 0 leaves an opened level's visuals in colour; 1 greys them fully.
        float toneLevel = isLocationOpened ? 0.0f : 1.0f;

        for (int i = 0; i < greyscaleEffects.Length; i++)
        {
            if(greyscaleEffects[i] != null)
            {
                greyscaleEffects[i].toneLevel = toneLevel;
            }
        }
		if (buttonLabel != null)
		{
			buttonLabel.LocaleKey = (isLocationOpened) ? "Glossary/Action/OnTheWay" : "Glossary/Action/Closed";
		}

		if (button != null)
		{
			// Listeners are removed first so repeated setup does not stack handlers; the owner's
			// callback is added before OnPlayButtonClick, so it runs first on a click.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => {  callback(this); });
			button.onClick.AddListener(OnPlayButtonClick);
		}
	}

	public EWorldMapLocationDifficultyButtonAnimationResult TryRunIconAnimation(Action callback)
	{
		if (isBossIconAnimationPlaying)
		{
			return EWorldMapLocationDifficultyButtonAnimationResult.ALREADY_PLAYING;
		}

		if (bossIconAnimator == null)
		{
			return EWorldMapLocationDifficultyButtonAnimationResult.NOT_AVAILABLE;
		}

		// Play reports whether the animation started; the lambda forwards the animator's
		// completion to callback and skips a null one.
		var played = bossIconAnimator.Play(bossIconAnimationName, (result) => { if (callback != null) callback(); });

		if (played)
		{
			isBossIconAnimationPlaying = true;
			return EWorldMapLocationDifficultyButtonAnimationResult.SUCCESS;
		}
		else
		{
			return EWorldMapLocationDifficultyButtonAnimationResult.NOT_AVAILABLE;
		}
	}
}
