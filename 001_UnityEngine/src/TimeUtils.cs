/*
 * Formats durations and turn counts as localized text, using one shared StringBuilder that each
 * call resets. ToShortString lists the nonzero day, hour, minute and second parts, largest first.
 * Each part is a number, a space and a short unit label, and output stops after maxValues parts.
 */
using System;
using System.Text;

public static class TimeUtils
{
    private static readonly StringBuilder sb = new StringBuilder();

    public static string ToShortString(TimeSpan timeSpan, int maxValues = int.MaxValue, char delimiter = ' ')
    {
        TimeUtils.sb.Length = 0;

        var count = 0;
        // Zero parts are skipped and do not count toward maxValues. For example, 1 day, 0 hours, 5
        // minutes and 30 seconds with maxValues 2 gives only the day and minute parts.
        if (count < maxValues && timeSpan.Days > 0) {
            TimeUtils.sb.Append(timeSpan.Days);
            TimeUtils.sb.Append(' ');
            TimeUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Time/Day/Short"));
            // The length is always positive here, so a delimiter follows every part, including the
            // last.
            if (TimeUtils.sb.Length > 0) {
                TimeUtils.sb.Append(delimiter);
            }
            count++;
        }
        if (count < maxValues && timeSpan.Hours > 0) {
            TimeUtils.sb.Append(timeSpan.Hours);
            TimeUtils.sb.Append(' ');
            TimeUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Time/Hour/Short"));
            if (TimeUtils.sb.Length > 0) {
                TimeUtils.sb.Append(delimiter);
            }
            count++;
        }
        if (count < maxValues && timeSpan.Minutes > 0) {
            TimeUtils.sb.Append(timeSpan.Minutes);
            TimeUtils.sb.Append(' ');
            TimeUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Time/Min/Short"));
            if (TimeUtils.sb.Length > 0) {
                TimeUtils.sb.Append(delimiter);
            }
            count++;
        }
        if (count < maxValues && timeSpan.Seconds > 0) {
            TimeUtils.sb.Append(timeSpan.Seconds);
            TimeUtils.sb.Append(' ');
            TimeUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Time/Sec/Short"));
            if (TimeUtils.sb.Length > 0) {
                TimeUtils.sb.Append(delimiter);
            }
            count++;
        }
        // Trim strips whitespace, which removes the trailing delimiter when it is the default
        // space. A zero or negative span gives an empty string.
        return TimeUtils.sb.ToString().Trim();
    }

    public static string TurnToString(int turnsCount)
    {
        TimeUtils.sb.Length = 0;
        TimeUtils.sb.Append(turnsCount);
        TimeUtils.sb.Append(' ');
        // Picks one of three plural forms: 1 uses One, 2 to 4 use Some, and 0, negatives and 5 or
        // more use Many.
        if (turnsCount == 1) {
            TimeUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Turns/One"));
        } else if (turnsCount > 1 && turnsCount < 5) {
            TimeUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Turns/Some"));
        } else {
            TimeUtils.sb.Append(LocaleResources.GetStringByName("Glossary/Turns/Many"));
        }
        return TimeUtils.sb.ToString();
    }
}
