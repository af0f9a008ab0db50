/*
 * Formats a nullable date as invariant-culture full month name plus year, or an empty string for
 * null.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;

namespace SLDWebBlazor.Client.Utils;

public static class TypeUtils
{
    public static string MonthAndYear(DateTime? d)
    {
        if (!d.HasValue) return "";
        
        var dtfi = new DateTimeFormatInfo();
        return $"{dtfi.GetMonthName(d.Value.Month)} {d.Value.Year}";
    }
}
