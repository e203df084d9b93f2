/*
 * Formats a DateTime as year-month-day, then hour:minute:second, then a Z. It builds the text with
 * one StringBuilder and pads single-digit fields by hand instead of calling a format string.
 */
using System;
using System.Text;

namespace TordeRel
{
    public static class DateTimeHelper
    {
        public static string ToSortableUtcStringFast(this DateTime dateTime)
        {
            var builder = new StringBuilder();
            builder.Append(dateTime.Year).Append('-');

            // Any field below 10 gets a leading zero, so hour 7 and minute 5 come out as 07:05.
            // The year is written without padding.
            if (dateTime.Month < 10)
                builder.Append('0');
            builder.Append(dateTime.Month).Append('-');
            if (dateTime.Day < 10)
                builder.Append('0');
            builder.Append(dateTime.Day).Append(' ');
            if (dateTime.Hour < 10)
                builder.Append('0');
            builder.Append(dateTime.Hour).Append(':');

            if (dateTime.Minute < 10)
                builder.Append('0');
            builder.Append(dateTime.Minute).Append(':');
            if (dateTime.Second < 10)
                builder.Append('0');
            builder.Append(dateTime.Second).Append('Z');

            return builder.ToString();
        }

    }
}
