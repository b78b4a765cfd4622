/*
 * Makes a UI Text show the localized string for localeKey, upper- or lower-cased if chosen,
 * followed by additionalText, which is not translated. The text is rebuilt on Awake, on every
 * OnEnable, whenever either property is set, and whenever LocaleResources raises
 * onLanguageChanged. The handler is subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Значение Text будет меняться, в зависимости от языка
/// </summary>
public class LocalizedText : Text
{
    [SerializeField, HideInInspector]
    private string localeKey;
    [SerializeField, HideInInspector]
    private string additionalText;

	[SerializeField]
	private ELocalizedTextCaseType caseType;

    public string LocaleKey
    {
        get { return localeKey; }

        set
        {
            localeKey = value;
            OnLanguageChanged();
        }
    }

    public string AdditionalText
    {
        get { return additionalText; }

        set
        {
            additionalText = value;
            OnLanguageChanged();
        }
    }

    protected override void OnEnable ()
	{
        base.OnEnable();
        OnLanguageChanged();
    }

    protected override void Awake()
    {
        base.Awake();
        OnLanguageChanged();
        LocaleResources.onLanguageChanged += OnLanguageChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        LocaleResources.onLanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged()
    {
        string txt = string.Empty;

        // With no key, the text is just additionalText, or empty if that is unset too.
        if (!string.IsNullOrEmpty(localeKey))
        {
            txt = LocaleResources.GetStringByName(localeKey);

            switch (caseType)
            {
                case ELocalizedTextCaseType.UPPERCASE:
                    // Casing applies only to the localized part, never to additionalText.
                    txt = txt.ToUpperInvariant();
                    break;
                case ELocalizedTextCaseType.LOWERCASE:
                    txt = txt.ToLowerInvariant();
                    break;
                default:
                    break;
            }
        }

        if (!string.IsNullOrEmpty(additionalText))
        {
            txt += additionalText;
        }

        text = txt;
    }

    public void UpdateImmediatelly()
    {
        OnLanguageChanged();
    }
}
