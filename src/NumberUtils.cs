using System;

/// <summary>
/// Formats cash amounts as a number part and a word suffix (steps of 1000), and times as clock
/// text.
/// </summary>
public static class NumberUtils
{
    /// <summary>
    /// Suffix of 1000^k for k = 1, 2, ...; past the last name the suffix is "e" and the exponent.
    /// </summary>
    private static readonly string[] suffixes =
    {
        "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion",
        "Septillion", "Octillion", "Nonillion", "Decillion", "Undecillion", "Duodecillion",
        "Tredecillion", "Quattuordecillion", "Quindecillion", "Sexdecillion", "Septendecillion",
        "Octodecillion", "Novemdecillion", "Vigintillion"
    };

    /// <summary>
    /// Values below threshold are written in full ("12,345.5") with no suffix. From threshold up
    /// they are scaled by the largest power of 1000 not above them ("1.23" and "Million").
    /// suffixOnly gives only the suffix (empty when none), numberOnly only the number part, and
    /// neither gives both, joined by a space.
    /// </summary>
    public static string GetNumberString(double value, bool suffixOnly = false, bool numberOnly = false, double threshold = 1e6)
    {
        string number;
        string suffix = string.Empty;
        double abs = Math.Abs(value);

        if (abs < threshold || abs < 1000 || double.IsInfinity(value) || double.IsNaN(value))
        {
            number = value.ToString("#,##0.##");
        }
        else
        {
            int k = (int)Math.Floor(Math.Log10(abs) / 3);
            double scaled = value / Math.Pow(1000, k);
            // Rounding can reach 1000 (999.999 shows as 1000), so it moves on to the next step.
            if (Math.Abs(Math.Round(scaled, 2)) >= 1000)
            {
                k++;
                scaled = value / Math.Pow(1000, k);
            }
            number = scaled.ToString("0.##");
            suffix = k - 1 < suffixes.Length ? suffixes[k - 1] : "e" + (k * 3);
        }

        if (suffixOnly)
        {
            return suffix;
        }
        if (numberOnly || suffix == string.Empty)
        {
            return number;
        }
        return number + " " + suffix;
    }

    /// <summary>
    /// "hh:mm:ss", with withDays "Nd hh:mm:ss"; shortForm drops the hours ("m:ss") when under an
    /// hour. Negative times show as zero.
    /// </summary>
    public static string TimeFormat(double seconds, bool withDays, bool shortForm)
    {
        if (seconds < 0 || double.IsNaN(seconds))
        {
            seconds = 0;
        }
        long total = (long)Math.Floor(seconds);
        long days = total / DiggerJConstants.Constants.dayInSeconds;
        long hours = (total % DiggerJConstants.Constants.dayInSeconds) / 3600;
        long minutes = (total % 3600) / 60;
        long secs = total % 60;

        if (withDays)
        {
            return days + "d " + hours.ToString("00") + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
        }
        hours += days * 24;
        if (shortForm && hours == 0)
        {
            return minutes + ":" + secs.ToString("00");
        }
        return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
    }
}
