/*
 * Formats a sinmeter change as a pretty-printed number, or a min..max range, followed by a
 * localized suffix. The text is built in one shared StringBuilder that each call resets.
 */
using System.Text;

public static class LocalizationUtils
{
    private static readonly StringBuilder sb = new StringBuilder();

    public static string ToLocalizedSinmeterChange(int value)
    {
        return ToLocalizedSinmeterChange(value, value);
    }

    public static string ToLocalizedSinmeterChange(int min, int max)
    {
        LocalizationUtils.sb.Length = 0;
        // Equal bounds are printed once, so (5, 5) shows a single value, while (2, 7) shows both
        // values joined by '..'.
        if (min == max) {
            LocalizationUtils.sb.Append(CustomExtensions.ToPrettyString(min));
        } else {
            LocalizationUtils.sb.Append(CustomExtensions.ToPrettyString(min));
            LocalizationUtils.sb.Append("..");
            LocalizationUtils.sb.Append(CustomExtensions.ToPrettyString(max));
        }
        LocalizationUtils.sb.Append(' ');
        LocalizationUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Common/ToSinmeter"));
        return LocalizationUtils.sb.ToString();
    }
}
