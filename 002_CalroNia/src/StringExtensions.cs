/*
 * Extension methods that accept a null receiver, because an extension call passes the reference as
 * an argument instead of dereferencing it: ((string)null).Length() gives 0 and
 * ((string)null).UpperCase() gives "".
 */
namespace CalroNia
{
    /// <summary>
    /// VB-style string helpers: Len and UCase read null as "", and order is ordinal.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsLessThan(this string s1, string s2)
        {
            // Ordinal order compares UTF-16 code units, so "Z" (90) sorts before "a" (97), and
            // null sorts before any string.
            return string.CompareOrdinal(s1, s2) < 0;
        }
        public static bool IsGreaterThan(this string s1, string s2)
        {
            return string.CompareOrdinal(s1, s2) > 0;
        }
        public static int Length(this string s)
        {
            if (s == null) return 0;
            return s.Length;
        }
        public static string UpperCase(this string s)
        {
            if (s == null) return "";
            return s.ToUpper();
        }
        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }
    }
}
