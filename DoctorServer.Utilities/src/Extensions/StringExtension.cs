using System;

namespace DoctorServer.Utilities
{
    /// <summary>
    /// String helpers callable as extensions. In DoctorServer.Utilities, not the Extensions
    /// namespace, so files that import DoctorServer.Utilities see them without another using.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Ordinal comparison ignoring case. Callable on null: two nulls are equal, and null never
        /// equals a string.
        /// </summary>
        public static bool EqualIgnoreCase(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Splits on a whole separator, as string.Split(string) does on frameworks newer than
        /// netstandard2.0 and .NET Framework, which the callers were written for.
        /// </summary>
        public static string[] Split(this string text, string separator)
        {
            return text.Split(new[] { separator }, StringSplitOptions.None);
        }
    }
}
