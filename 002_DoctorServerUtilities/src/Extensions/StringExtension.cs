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
    }
}
