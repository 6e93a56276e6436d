using System.IO;
using System.Linq;

namespace Renvivik.Utilities.GARRALIA
{
    public static class StringX
    {
        public static bool IIsNullOrEmpty(this string? value, bool trimWhitespace = false)
        {
            // With trimWhitespace, "  " counts as empty.
            return string.IsNullOrEmpty(trimWhitespace ? value?.Trim() : value);
        }

        public static string IFormat(this string format, params object?[] args)
        {
            return string.Format(format, args);
        }

        // Makes a name safe for a file or folder name
        public static string ISanitise(this string value)
        {
            // The fixed list keeps Windows-invalid characters out even where the platform list is
            // shorter.
            var invalidChars = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            // Trims first, then replaces each invalid character, so " a/b " becomes "a_b".
            return new string(value.Trim().Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }
    }

    public static class DateTimeX
    {
        public static string IToDateTimeString(this System.DateTime dateTime)
        {
            // Uses a 24-hour clock, with no zone and no fractions of a second.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
