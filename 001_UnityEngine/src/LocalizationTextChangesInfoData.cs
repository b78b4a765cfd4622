/// <summary>
/// Change data carrying a locale key; it is valid only when LocaleResources has a string for that
/// key.
/// </summary>
public class LocalizationTextChangesInfoData : IChangesInfoData
{
    public string localeKey;

    public LocalizationTextChangesInfoData(string localeKey)
    {
        this.localeKey = localeKey;
    }

    public bool valid => LocaleResources.HasStringByName(localeKey);
}
