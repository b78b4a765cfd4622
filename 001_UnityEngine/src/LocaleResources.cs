/*
 * Holds per-language text tables built from LocalizationEntity records and resolves keys for the
 * current language. Load fills one dictionary per ELanguage value from each entity's Russian or
 * English field. A second pass then replaces {loc_key=...} tags with the referenced text in the
 * same language, so referenced keys already exist when it runs. The static constructor ties
 * ChangeLanguage to the global language setting, and ChangeLanguage raises onLanguageChanged only
 * on a real change. Lookups return marker strings instead of throwing when a language or key is
 * unknown.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Global game locale text resource.
/// </summary>
public static class LocaleResources
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger(typeof(LocaleResources));
    /// <summary>
    /// Starts as ru_RU until the global setting changes it.
    /// </summary>
    private static ELanguage language = ELanguage.ru_RU;
    /// <summary>
    /// Subscribers such as LocalizedText redraw when this fires.
    /// </summary>
    public static Action onLanguageChanged = null;
    /// <summary>
    /// Language to (key to text); filled only by Load and never cleared.
    /// </summary>
    private static Dictionary<ELanguage, Dictionary<string, string>> dict = new Dictionary<ELanguage, Dictionary<string, string>>();
    /// <summary>
    /// Matches tags such as {a_id=12}, {p_id=3-5} or {loc_key=menu/title}, ignoring case; Load
    /// substitutes only the loc_key ones.
    /// </summary>
    private static readonly Regex CHARACTER_PARAM_REGEX = new Regex("{(([a,p]_id)|(loc_key))=[-0-9A-Za-z\\/]{0,}}", ((RegexOptions.IgnoreCase | RegexOptions.Multiline) | RegexOptions.CultureInvariant));
    private static readonly ELanguage[] LANGUAGE_TYPES = (ELanguage[])Enum.GetValues(typeof(ELanguage));

	static LocaleResources()
    {
        // Runs on first use of this class, so GlobalSettingsController.current must exist by then.
        GlobalSettingsController.current.Language.onValueChanged +=ChangeLanguage;
    }

    public static ELanguage Language
    {
        get { return language; }
    }

    /// <summary>
    /// Load localized dictionaries
    /// Use GameDictionaries
    /// </summary>
    public static void Load()
    {
        var list = GameDictionaries.GetAllDictionaryObjects<string, LocalizationEntity>();

        for (int i = 0; i < list.Count; i++)
        {
            var locale = list[i];

            if (locale == null)
            {
                continue;
            }

            for (int j = 0; j < LANGUAGE_TYPES.Length; j++)
            {
                var lang = LANGUAGE_TYPES[j];
                var localeText = GetStringByEntity(locale, lang);

                Dictionary<string, string> dic = null;

                if (!dict.TryGetValue(lang, out dic))
                {
                    dic = new Dictionary<string, string>();
                    dict.Add(lang, dic);
                }

                string value = null;

                // The first entity with an id wins and later ones are logged per language; because
                // dict is never cleared, a second Load keeps the old texts and logs every id as a
                // duplicate.
                if (!dic.TryGetValue(locale.Id, out value))
                {
                    dic.Add(locale.Id, localeText);
                }
                else
                {
                    logger.Error("Load: duplicated id=" + locale.Id + " was skipped");
                }
            }
        }

        for (int i = 0; i < list.Count; i++)
        {
            var locale = list[i];

            if (locale == null)
            {
                continue;
            }

            for (int j = 0; j < LANGUAGE_TYPES.Length; j++)
            {
                var lang = LANGUAGE_TYPES[j];
                // The raw entity text is used while the replacement comes from dict. Nesting
                // therefore depends on list order: if A refers to B and B to C, A gets B's
                // resolved text only when B comes earlier in the list.
                var localeText = GetStringByEntity(locale, lang);

                var matches = CHARACTER_PARAM_REGEX.Matches(localeText);

                foreach (var match in matches)
                {
                    var matchString = match.ToString();

                    // a_id and p_id tags stay in the text for callers to parse, for example with
                    // ExtractFromTagIntWithDelimiters.
                    if (matchString.Contains("loc_key"))
                    {
                        var result = "UNKNOWN_ID";
                        var locKey = ExtractFromTagString(matchString, "loc_key");
                        result = GetStringByName(lang,locKey);
                        localeText = localeText.Replace(matchString, result);
                        // dict is rewritten after each replacement, so the final entry holds every
                        // substituted tag.
                        dict[lang][locale.Id] = localeText;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Get all locale keys by prefix
    /// </summary>
    public static void GetKeysByPrefix(string prefix, List<string> results)
    {
        // Keys come from GameDictionaries, not from dict, so this works before Load.
        var list = GameDictionaries.GetDictionaryKeys<string, LocalizationEntity>();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].StartsWith(prefix))
            {
                results.Add(list[i]);
            }
        }
    }

    /// <summary>
    /// Return true if there is such a name in the localization dictionary
    /// </summary>
    public static bool HasStringByName(string name)
    {
        return GameDictionaries.HasEntityById<string, LocalizationEntity>(name);
    }

    /// <summary>
    /// Get locale of name
    /// </summary>
    public static string GetStringByName(this string name)
    {
        // Extension form that resolves the key in the current language.
        return GetStringByName(language, name);
    }

    /// <summary>
    /// Longest text across all languages, counting marker strings for missing keys; "Play" (4) and
    /// "Играть" (6) give 6.
    /// </summary>
    public static int GetMaxSymbolsCount(string name)
    {
        var maxCount = 0;

        for (int i = 0; i < LANGUAGE_TYPES.Length; i++)
        {
            var locale = GetStringByName(LANGUAGE_TYPES[i], name);
            var count = locale.Length;

            if (count > maxCount)
            {
                maxCount = count;
            }
        }

        return maxCount;
    }

    private static string GetStringByName(ELanguage lang, string name)
    {
        Dictionary<string, string> dic = null;

        if (!dict.TryGetValue(lang, out dic))
        {
            return "UNDEFINED_LANGUAGE_" + language.ToString().ToUpperInvariant();
        }

        string result = null;

        if(!dic.TryGetValue(name,out result))
        {
            // An unknown key yields, for example, "NO_KEY_MENU_PLAY" for "menu_play".
            return "NO_KEY_" + name.ToUpperInvariant();
        }

        return result;
    }

    private static string GetStringByEntity(LocalizationEntity locale, ELanguage lang)
    {
        if (locale != null)
        {
            // Only ru_RU and en_US map to entity fields; any other language yields a marker
            // string.
            switch (lang)
            {
                case ELanguage.ru_RU:
                    return locale.Russian;
                case ELanguage.en_US:
                    return locale.English;
            }

            return "UNDEFINED_LANGUAGE_" + language.ToString().ToUpperInvariant();
        }

        return "NO_KEY";
    }

    /// <summary>
    /// Get locale by name
    /// </summary>
    public static string GetStringByName(string localeString,params object[] localeParams)
    {
        string result = string.Empty;

        try
        {
            // For example, "Level {0}" with 5 gives "Level 5"; if formatting throws, as with too
            // few arguments, the unformatted text is returned.
            result = string.Format(GetStringByName(localeString),localeParams);
        }
        catch (Exception)
        {
            result = GetStringByName(localeString);
        }

        return result;
    }

    public static void ChangeLanguage(ELanguage newLanguage)
    {
        // Setting the same language raises no event.
        if (language == newLanguage)
        {
            return;
        }

        language = newLanguage;

        if (onLanguageChanged != null)
        {
            onLanguageChanged.Invoke();
        }
    }

    public static string ExtractTagValue(string tag, string key)
    {
        // Removes "{", "key=" and "}" as regex alternatives, so "{p_id=3-5}" with "p_id" gives
        // "3-5"; the key is used as a pattern without escaping.
        return Regex.Replace(tag, "{|" + key + "=|}", string.Empty);
    }

    public static List<int> ExtractFromTagIntWithDelimiters(string tag, string key, string delimiter)
    {
        var splitter = ExtractTagValue(tag, key);
        var arr = splitter.Split('-');
        var list = new List<int>();
        for (int i = 0; i < arr.Length; i++)
        {
            // Each part is parsed and lowered by one, so "3-5" gives [2, 4]; int.Parse throws on a
            // part that is not a number.
            list.Add(int.Parse(arr[i])-1);
        }
        return list;
    }

    public static string ExtractFromTagString(string tag, string key)
    {
        var locKey = ExtractTagValue(tag, key);
        return locKey;
    }
}
