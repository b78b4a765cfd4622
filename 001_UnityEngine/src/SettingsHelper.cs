/*
 * Steps game settings left or right and formats them for UI Text. A static constructor builds,
 * once, the sorted list of distinct screen sizes the display supports, and the screen-size helpers
 * index into that list. Each Change method reads its value from GlobalSettingsController.current,
 * computes the next one, writes it back and calls Save. The Update methods turn a value into
 * display text and do nothing when the Text is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class SettingsHelper {

	private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(SettingsHelper));

	/// <summary>
	/// Languages are cycled in the order Enum.GetValues returns them.
	/// </summary>
	private static readonly ELanguage[] LANGUAGE_LIST = (ELanguage[])Enum.GetValues(TypeOf<ELanguage>.Raw);
	private static readonly Dictionary<ELanguage, string> LANGUAGE_LOCALE_KEYS = new Dictionary<ELanguage, string>() {
		{ELanguage.ru_RU, "Language/Russian"},
		{ELanguage.en_US, "Language/English"}
	};
	private static List<ScreenSize> SCREEN_SIZE_LIST = new List<ScreenSize>();

	static SettingsHelper() {
		// Screen.resolutions can list one size several times, once per refresh rate, so sizes are
		// de-duplicated. Sizes narrower than 1024 or shorter than 768 are skipped.
		for(int i=0; i<Screen.resolutions.Length; i++) {
			Resolution resolution = Screen.resolutions[i];
			if(resolution.width < 1024 || resolution.height < 768) {
				continue;
			}
			ScreenSize newScreenSize = new ScreenSize(resolution.width, resolution.height);
			if(SCREEN_SIZE_LIST.Contains(newScreenSize)) {
				continue;
			}
			SCREEN_SIZE_LIST.Add(newScreenSize);
		}
		// After sorting, GetMaxScreenSize and the fallback in ChangeScreenSize both take the last
		// entry as the largest size.
		SCREEN_SIZE_LIST.Sort(ScreenSize.SortScreenSize);
		logger.Debug($"Detected {SCREEN_SIZE_LIST.Count} available screen size for screen size {GetMaxScreenSize()}");
	}
	
	public static void ChangeScreenSize(ESettingsScroll scroll) {
		ScreenSize gameScreenSize = GlobalSettingsController.current.ScreenSize.value;
		int screenSizeIndex = GetScreenSizeIndex(gameScreenSize);
		// A current size that is not in the list starts from the last entry.
		if(screenSizeIndex == -1) {
			screenSizeIndex = SCREEN_SIZE_LIST.Count - 1;
		}

		// Steps clamp at both ends with no wrap. For example, with three sizes and index 2, RIGHT
		// stays at 2 and LEFT moves to 1.
		switch(scroll) {
			case ESettingsScroll.LEFT:
				if(screenSizeIndex > 0) {
					screenSizeIndex--;
				}
				break;
			case ESettingsScroll.RIGHT:
				if(screenSizeIndex < SCREEN_SIZE_LIST.Count - 1) {
					screenSizeIndex++;
				}
				break;
		}
		GlobalSettingsController.current.ScreenSize.value = SCREEN_SIZE_LIST[screenSizeIndex];
		GlobalSettingsController.Save();
	}

	public static void ChangeScreenFullscreen(ESettingsScroll scroll) {
		// Toggles the value whatever the scroll direction.
		GlobalSettingsController.current.ScreenFullscreen.value = !GlobalSettingsController.current.ScreenFullscreen.value;
		GlobalSettingsController.Save();
	}

	/// <summary>
	/// Linear search with ==; returns -1 when the size is not in the supported list.
	/// </summary>
	public static int GetScreenSizeIndex(ScreenSize screenSize) {
		for(int i=0; i<SCREEN_SIZE_LIST.Count; i++) {
			if(SCREEN_SIZE_LIST[i] == screenSize) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the given size if it is supported, otherwise the largest supported one, or
	/// ScreenSize.invalid when no resolution passed the filter.
	/// </summary>
	public static ScreenSize GetBestScreenSize(ScreenSize value) {
		int index = GetScreenSizeIndex(value);
		if(index != -1) {
			return value;
		} else {
			return GetMaxScreenSize();
		}
	}

	public static ScreenSize GetMaxScreenSize() {
		return SCREEN_SIZE_LIST.Count > 0 ? SCREEN_SIZE_LIST[SCREEN_SIZE_LIST.Count - 1] : ScreenSize.invalid;
	}

	public static ScreenSize GetScreenSizeByIndex(int index) {
		if(index > -1 && index < SCREEN_SIZE_LIST.Count) {
			return SCREEN_SIZE_LIST[index];
		}
		return ScreenSize.invalid;
	}

	public static void ChangeLanguage(ESettingsScroll scroll) {
		ELanguage gameLanguage = GlobalSettingsController.current.Language.value;
		// поиск текущего языка и сдвиг к следующему/предыдущему языку по списку
		switch(scroll) {
			case ESettingsScroll.LEFT:
				for(int i=0; i<LANGUAGE_LIST.Length; i++) {
					if(LANGUAGE_LIST[i] == gameLanguage) {
						// переход на предыдущий язык
						if(i > 0) {
							gameLanguage = LANGUAGE_LIST[i - 1];
						// переход на последний язык
						} else {
							gameLanguage = LANGUAGE_LIST[LANGUAGE_LIST.Length - 1];
						}
						break;
					}
				}
				break;

			case ESettingsScroll.RIGHT:
				for(int i=0; i<LANGUAGE_LIST.Length; i++) {
					if(LANGUAGE_LIST[i] == gameLanguage) {
						// переход на следующий язык
						if(i < LANGUAGE_LIST.Length - 1) {
							gameLanguage = LANGUAGE_LIST[i + 1];
						// переход на первый язык
						} else {
							gameLanguage = LANGUAGE_LIST[0];
						}
						break;
					}
				}
				break;
		}

		GlobalSettingsController.current.Language.value = gameLanguage;
		GlobalSettingsController.Save();
	}

	public static void ChangeFps(ESettingsScroll scroll) {
		EFpsType oldFps = GlobalSettingsController.current.Fps.value;
		EFpsType fps = oldFps;
		switch(scroll) {
			case ESettingsScroll.LEFT:
				// LEFT cycles 60 -> off -> 30 -> 60 and RIGHT cycles 60 -> 30 -> off -> 60; any
				// other value goes to 60.
				fps = oldFps == EFpsType.FPS_60 ? EFpsType.NONE : oldFps == EFpsType.NONE ? EFpsType.FPS_30 : EFpsType.FPS_60;
				break;
			case ESettingsScroll.RIGHT:
				fps = oldFps == EFpsType.FPS_60 ? EFpsType.FPS_30 : oldFps == EFpsType.FPS_30 ? EFpsType.NONE : EFpsType.FPS_60;
				break;
		}
		GlobalSettingsController.current.Fps.value = fps;
		GlobalSettingsController.Save();
	}

	public static void ChangeMusicVolume(ESettingsScroll scroll) {
		float oldVolume = GlobalSettingsController.current.MusicVolume.value;
		float volume01 = oldVolume;
		switch(scroll) {
			case ESettingsScroll.LEFT:
				// Steps by 0.1 clamped to 0..1: for example, 0.95 + 0.1 = 1.05 becomes 1.
				// UpdatePercent01 rounds float drift such as 0.70000005 to 70%.
				volume01 = Mathf.Clamp01(oldVolume - 0.1f);
				break;
			case ESettingsScroll.RIGHT:
				volume01 = Mathf.Clamp01(oldVolume + 0.1f);
				break;
		}
		GlobalSettingsController.current.MusicVolume.value = volume01;
		GlobalSettingsController.Save();
	}

	public static void ChangeSoundVolume(ESettingsScroll scroll) {
		float oldVolume = GlobalSettingsController.current.SoundVolume.value;
		float volume01 = oldVolume;
		switch(scroll) {
			case ESettingsScroll.LEFT:
				// Same 0.1 step and 0..1 clamp as music volume.
				volume01 = Mathf.Clamp01(oldVolume - 0.1f);
				break;
			case ESettingsScroll.RIGHT:
				volume01 = Mathf.Clamp01(oldVolume + 0.1f);
				break;
		}
		GlobalSettingsController.current.SoundVolume.value = volume01;
		GlobalSettingsController.Save();
	}

	public static void ChangeTutorialEnabled(ESettingsScroll scroll) {
		// Toggles the value whatever the scroll direction.
		GlobalSettingsController.current.TutorialEnabled.value = !GlobalSettingsController.current.TutorialEnabled.value;
		GlobalSettingsController.Save();
	}

	public static void UpdateScreenSize(Text text, ScreenSize screenSize) {
		if(text != null) {
			text.text = screenSize.ToString();
		}
	}

	public static void UpdateBool(Text text, bool value) {
		if(text != null) {
			text.text = value ? LocaleResources.GetStringByName("Glossary/On") : LocaleResources.GetStringByName("Glossary/Off");
		}
	}

	public static void UpdateLanguage(Text text, ELanguage language) {
		if(text != null) {
			// Falls back to the enum name when a language has no locale key.
			text.text = LANGUAGE_LOCALE_KEYS.ContainsKey(language) ? LocaleResources.GetStringByName(LANGUAGE_LOCALE_KEYS[language]) : language.ToString();
		}
	}

	public static void UpdateFps(Text text, EFpsType value) {
		if(text != null) {
			// Any other EFpsType leaves the text as it was.
			switch(value) {
				case EFpsType.NONE:
					text.text = LocaleResources.GetStringByName("Glossary/Off");
					break;
				case EFpsType.FPS_60:
					text.text = "60";
					break;
				case EFpsType.FPS_30:
					text.text = "30";
					break;
			}
		}
	}

	public static void UpdatePercent01(Text text, float volume01) {
		if(text != null) {
			// Rounds to a whole percent, so 0.456 becomes 46%.
			text.text = Mathf.RoundToInt(volume01 * 100) + "%";
		}
	}
}
