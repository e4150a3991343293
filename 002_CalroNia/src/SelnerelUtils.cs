/*
 * Static helpers for a desktop program: zero-based Left, Right and Mid string slicing, digit and
 * character filtering, reformatting and arithmetic on dates carried as MM-DD-YYYY strings,
 * formatting and range checks for nine-digit identifiers, ZIP codes, phone and routing numbers,
 * building '<'-delimited name lines, and modal WinForms prompts and message boxes. Most validators
 * first reduce input with NumOnly, rebuild a dashed form with Left, Mid and Right, then compare
 * that string against fixed bounds of the same shape, so equal-width digit strings order like
 * their numbers. The date helpers and SystemDate share the MM-DD-YYYY layout, and GetNewSubID
 * chains SystemDate, JulianDay, Days and ConvertHourToAlpha to build an identifier from the clock.
 * No static state is kept between calls, but the Validate methods can show a message box as a side
 * effect.
 */
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data.Sql;

namespace CalroNia
{
    /// <summary>
    /// Every member is static except the eight-argument ELFName, so callers use the methods
    /// directly on the class without creating an instance.
    /// </summary>
    public class SelnerelUtils
    {
        /// <summary>
        /// Returns the first length characters, or the whole string when it is shorter; null or
        /// empty gives "". Example: Left("ABCDE", 2) is "AB" and Left("AB", 5) is "AB".
        /// </summary>
        public static string Left(string input, int length)
        {
            if (string.IsNullOrEmpty(input)) return "";
            else
            {
                if (input.Length < length)
                {
                    return input;
                }
                else
                {
                    return input.Substring(0, length);
                }
            }
        }
        /// <summary>
        /// Returns the last length characters, or the whole string when it is not longer; null or
        /// empty gives "". Example: Right("12-31-2024", 4) is "2024".
        /// </summary>
        public static string Right(string input, int length)
        {
            if (string.IsNullOrEmpty(input)) return "";
            else
            {
                if (input.Length > length)
                {
                    return input.Substring(input.Length - length);
                }
                else
                {
                    return input;
                }
            }
        }
        /// <summary>
        /// start is zero-based, as in Substring. When fewer than length characters remain after
        /// start, only what remains is returned: Mid("12-31-2024", 3, 2) is "31" and Mid("ABC", 1,
        /// 5) is "BC". start must not exceed the string length, because a negative remaining count
        /// reaches Substring and throws.
        /// </summary>
        public static string Mid(string input, int start, int length)
        {
            if (string.IsNullOrEmpty(input)) return "";
            else
            {
                if (input.Length - start < length)
                {
                    return input.Substring(start, (input.Length - start));
                }
                else
                {
                    return input.Substring(start, length);
                }
            }
        }
        /// <summary>
        /// Returns everything from zero-based index i to the end of the string, so Mid("THE ROSE",
        /// 4) is "ROSE"; null or empty gives "".
        /// </summary>
        public static string Mid(string s, int i)
        {
            if (string.IsNullOrEmpty(s)) return "";
            else
            {
                int iLength = s.Length - i + 1;
                if (s.Length - i < iLength)
                {
                    return s.Substring(i, s.Length - i);
                }
                else
                {
                    return s.Substring(i, iLength);
                }
            }
        }
        /// <summary>
        /// Char.IsDigit also accepts non-ASCII Unicode digits. Example: "(555) 123-4567" becomes
        /// "5551234567". Most formatters and validators below start here, so separators the user
        /// typed never affect their length and range checks.
        /// </summary>
        public static string NumOnly(string input)
        {
            if (!string.IsNullOrEmpty(input)) return new string(input.Where(Char.IsDigit).ToArray());
            else return "";
        }
        /// <summary>
        /// Deletes every character not listed in sKeep by building a negated regex character class
        /// from it. Matching is case-sensitive, which is why callers uppercase first when sKeep
        /// lists only capitals. Characters with meaning inside a class, such as a closing bracket,
        /// a backslash or a hyphen between two others, change the class instead of being kept
        /// literally; the ELFName lists put '-' last so it stays a literal hyphen.
        /// </summary>
        public static string CharKeep(string input, string sKeep)
        {
            if (string.IsNullOrEmpty(input)) return "";
            string nonCharacterAndDigitRegexp = "[^" + sKeep + "]";
            var regex = new Regex(nonCharacterAndDigitRegexp);
            var stringWithoutSpecials = regex.Replace(input, "");
            return stringWithoutSpecials;
        }
        /// <summary>
        /// Keeps capital letters, digits and the extra characters in sKeep; lowercase letters and
        /// spaces are removed unless sKeep lists them. Example: CharKeepAN("O'NEIL &amp; co",
        /// "&amp;") gives "ONEIL&amp;".
        /// </summary>
        public static string CharKeepAN(string sIn, string sKeep)
        {
            return CharKeep(sIn, "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789" + sKeep);
        }
        /// <summary>
        /// Plain modal box with no caption; the call blocks until the user dismisses it.
        /// </summary>
        public static void ShowMessage(string sMessage)
        {
            System.Windows.Forms.MessageBox.Show(sMessage);
        }
        /// <summary>
        /// Modal OK box with the warning icon and a fixed caption; blocks until dismissed.
        /// </summary>
        public static void ShowCaution(string sMessage)
        {
            System.Windows.Forms.MessageBox.Show(sMessage, "Selnerel Systems", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
        /// <summary>
        /// Same as ShowCaution but with the Hand (stop) icon.
        /// </summary>
        public static void ShowStop(string sMessage)
        {
            System.Windows.Forms.MessageBox.Show(sMessage, "Selnerel Systems", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
        /// <summary>
        /// Returns true only when the user clicks Yes; No gives false.
        /// </summary>
        public static bool YesNo(string sMessage)
        {
            bool b = false;
            if (System.Windows.Forms.MessageBox.Show(sMessage, "Selnerel Systems", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes) b = true;
            return b;
        }
        /// <summary>
        /// Strips the input to digits, then inserts dashes when there are six (MMDDYY) or eight
        /// (MMDDYYYY) digits, assuming month, day, year order.
        /// </summary>
        public static string DateFormatDefault(string sDate)
        {
            sDate = NumOnly(sDate);
            switch (sDate.Length)
            {
                // Two-digit years 00 to 20 become 20xx and 21 to 99 become 19xx: "010515" gives
                // "01-05-2015", "123199" gives "12-31-1999".
                case 6:
                    if (Convert.ToInt32(sDate.Substring(4, 2)) <= 20)
                        sDate = sDate.Substring(0, 2) + "-" + sDate.Substring(2, 2) + "-20" + sDate.Substring(4, 2);
                    else sDate = sDate.Substring(0, 2) + "-" + sDate.Substring(2, 2) + "-19" + sDate.Substring(4, 2);
                    break;
                // "12312020" gives "12-31-2020"; the year digits are copied as they are.
                case 8:
                    sDate = sDate.Substring(0, 2) + "-" + sDate.Substring(2, 2) + "-" + sDate.Substring(4, 4);
                    break;
            }
            // Any other digit count reaches here as the digit-only string, so "3/5/24" comes back
            // as "3524", not as the original text.
            return sDate;
        }
        /// <summary>
        /// Rebuilds a date in one of four layouts (dash or slash, two- or four-digit year) from its
        /// digits, which must be in month, day, year order.
        /// </summary>
        public static string DateFormat(string sDate, string sFormat)
        {
            // These two markers are returned untouched before any digit stripping.
            if (sDate == "VARIOUS" || sDate == "INHERITED") return sDate;
            string sIn = NumOnly(sDate);
            // The default is the original text, so an unknown format string or a digit count other
            // than 6 or 8 leaves the input exactly as given.
            string sReturn = sDate;
            if (sIn.Length == 8)
            {
                // From eight digits the two-digit year is the last two of the four: "12312023"
                // gives "12-31-23".
                if (sFormat == "MM-DD-YY") sReturn = Left(sIn, 2) + "-" + Mid(sIn, 2, 2) + "-" + Right(sIn, 2);
                if (sFormat == "MM-DD-YYYY") sReturn = Left(sIn, 2) + "-" + Mid(sIn, 2, 2) + "-" + Right(sIn, 4);
            }
            // Six digits are read as MMDDYY; the two-digit year forms copy the last two digits
            // unchanged.
            if (sIn.Length == 6)
            {
                if (sFormat == "MM-DD-YY") sReturn = Left(sIn, 2) + "-" + Mid(sIn, 2, 2) + "-" + Right(sIn, 2);
                if (sFormat == "MM-DD-YYYY")
                {
                    // The pivot here is 30, unlike 20 in DateFormatDefault.
                    if (Convert.ToInt32(Right(sIn, 2)) <= 30) sReturn = Left(sIn, 2) + "-" + Mid(sIn, 2, 2) + "-20" + Right(sIn, 2);
                    else sReturn = Left(sIn, 2) + "-" + Mid(sIn, 2, 2) + "-19" + Right(sIn, 2);
                }
            }

            // The slash blocks mirror the dash blocks; only one format string can match, so at
            // most one assignment to sReturn takes effect.
            if (sIn.Length == 8)
            {
                if (sFormat == "MM/DD/YY") sReturn = Left(sIn, 2) + "/" + Mid(sIn, 2, 2) + "/" + Right(sIn, 2);
                if (sFormat == "MM/DD/YYYY") sReturn = Left(sIn, 2) + "/" + Mid(sIn, 2, 2) + "/" + Right(sIn, 4);
            }
            if (sIn.Length == 6)
            {
                if (sFormat == "MM/DD/YY") sReturn = Left(sIn, 2) + "/" + Mid(sIn, 2, 2) + "/" + Right(sIn, 2);
                if (sFormat == "MM/DD/YYYY")
                {
                    // "123145" gives "12/31/1945" and "010530" gives "01/05/2030".
                    if (Convert.ToInt32(Right(sIn, 2)) <= 30) sReturn = Left(sIn, 2) + "/" + Mid(sIn, 2, 2) + "/20" + Right(sIn, 2);
                    else sReturn = Left(sIn, 2) + "/" + Mid(sIn, 2, 2) + "/19" + Right(sIn, 2);
                }
            }
            return sReturn;
        }
        /// <summary>
        /// Compares two MM-DD-YYYY strings by date and returns 1 when d1 is earlier, 2 when it is
        /// later and 0 otherwise.
        /// </summary>
        public static Int32 DateCompare(string d1, string d2)
        {
            // Rearranges MM-DD-YYYY into a fixed-width YYYYMMDD key so that comparing the strings
            // orders by year, then month, then day: "03-15-2024" becomes "20240315".
            string sd1 = Mid(d1, 6, 4) + Mid(d1, 0, 2) + Mid(d1, 3, 2);
            string sd2 = Mid(d2, 6, 4) + Mid(d2, 0, 2) + Mid(d2, 3, 2);

            bool b = sd1.IsLessThan(sd2);
            // 0 covers equal dates and any pair for which neither comparison holds.
            if (sd1.IsLessThan(sd2))
                return 1;   // sd1 before sd2
            else
                if (sd1.IsGreaterThan(sd2)) return 2;  // sd1 after sd2
            else
                return 0;               // sd1 and sd2 same or unknown
        }
        /// <summary>
        /// Counts whole months from the day after sDate1 up to sDate2, both MM-DD-YYYY. Example:
        /// "01-15-2020" to "03-20-2021" becomes 01-16-2020; the year difference stays 1, the month
        /// difference is 2, the day check does not subtract, giving 2 + 12 = 14.
        /// </summary>
        public static int MonthsHeld(string sDate1, string sDate2)
        {
            // Anything other than two ten-character strings yields 0 months.
            if (sDate1.Length() != 10 || sDate2.Length() != 10) return 0;
            DateTime argDate;
            argDate = StringToTDateTime(sDate1);
            // The one-day shift means the end date must pass the same calendar day to earn a
            // month: "01-15-2024" to "02-15-2024" starts from 01-16, the day check subtracts one,
            // and the result is 0 instead of 1.
            argDate = argDate.AddDays(1);
            sDate1 = argDate.ToString("MM-dd-yyyy");
            string m1 = Left(sDate1, 2);
            string m2 = Left(sDate2, 2);
            string d1 = Mid(sDate1, 3, 2);
            string d2 = Mid(sDate2, 3, 2);
            string y1 = Right(sDate1, 4);
            string y2 = Right(sDate2, 4);
            int deltaY = StringToInt(y2) - StringToInt(y1);
            // When sDate2's month and day fall before sDate1's, the last year is incomplete and is
            // not counted.
            if ((string.Compare(m1, m2) > 0) || ((m1 == m2) && (string.Compare(d1, d2) > 0)))
            {
                --deltaY;
            }
            // Moves the start forward by the whole years just counted, so the month arithmetic
            // below covers at most one year boundary.
            y1 = (StringToInt(y1) + deltaY).ToString();
            sDate1 = Left(sDate1, 5) + y1;
            int deltaM = StringToInt(m2) - StringToInt(m1);
            // Years that still differ mean the end is in the following year, so the negative month
            // difference is lifted by 12. Example: start 11-11-2020, end 02-05-2021 gives deltaY
            // 0, deltaM 2 - 11 + 12 = 3, then the day check gives 2.
            if (y1 != y2)
            {
                deltaM = deltaM + 12;
            }
            // An end day before the start day means the last month is incomplete; two-digit day
            // strings compare like numbers.
            if (string.Compare(d2, d1) < 0)
            {
                --deltaM;
            }

            return deltaM + deltaY * 12;
        }
        /// <summary>
        /// Turns MM-DD-YYYY into YYYYMMDD: "03-15-2024" gives "20240315". The input needs at least
        /// ten characters or Substring throws.
        /// </summary>
        public static string DTOS(string d1)
        {
            return d1.Substring(6, 4) + d1.Substring(0, 2) + d1.Substring(3, 2);
        }
        /// <summary>
        /// Turns year-first YYYY-MM-DD into MM-DD-YYYY: "2024-03-15" gives "03-15-2024"; only
        /// positions 0-3, 5-6 and 8-9 are read, so trailing text is ignored.
        /// </summary>
        public static string UNDTOS(string d1)
        {
            return d1.Substring(5, 2) + "-" + d1.Substring(8, 2) + "-" + d1.Substring(0, 4);
        }
        /// <summary>
        /// Turns MM-DD-YYYY into YYYY-MM-DD: "03-15-2024" gives "2024-03-15".
        /// </summary>
        public static string DTOSDash(string d1)
        {
            return d1.Substring(6, 4) + "-" + d1.Substring(0, 2) + "-" + d1.Substring(3, 2);
        }
        /// <summary>
        /// Current UTC time to the second. 'T' and 'Z' are not custom format specifiers, so they
        /// appear literally, while ':' is replaced by the current culture's time separator.
        /// </summary>
        public static string EFileTimeStamp()
        {
            return System.DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }
        /// <summary>
        /// Uppercases the name, drops a leading "THE " and keeps the first four capitals, digits or
        /// '&amp;'. Example: "The Oak &amp; Pine" becomes "OAK &amp; PINE", then "OAK&amp;PINE",
        /// then "OAK&amp;". "THEODORE" keeps its first letters because only "THE" followed by a
        /// space is removed.
        /// </summary>
        public static string NameControl(string sLast)
        {
            sLast = sLast.UpperCase();
            if (Left(sLast, 4) == "THE ") sLast = Mid(sLast, 4);
            string sReturn = Left(CharKeepAN(sLast, "&"), 4);
            return sReturn;
        }
        /// <summary>
        /// Keeps a leading "THE" and drops '&amp;': "The Oak &amp; Pine" gives "THEOAKPINE" and
        /// then "THEO".
        /// </summary>
        public static string NameControlKeepThe(string sLast)
        {
            sLast = sLast.UpperCase();
            string sReturn = Left(CharKeepAN(sLast, ""), 4);
            return sReturn;
        }
        /// <summary>
        /// Same as NameControl, but the caller picks the extra kept characters; sKeep is placed in
        /// a regex class through CharKeep.
        /// </summary>
        public static string NameControlKeep(string sLast, string sKeep)
        {
            sLast = sLast.UpperCase();
            if (Left(sLast, 4) == "THE ") sLast = Mid(sLast, 4);
            string sReturn = Left(CharKeepAN(sLast, sKeep), 4);
            return sReturn;
        }
        /// <summary>
        /// A zero divisor returns 0 instead of infinity or NaN: (5, 0) gives 0 and (5, 2) gives
        /// 2.5. GetNewSubID passes ints here, which convert to float implicitly.
        /// </summary>
        public static float SafeDivision(float f1, float f2)
        {
            if (f2 == 0) return 0;
            else return f1 / f2;
        }
        /// <summary>
        /// Both objects go through Convert.ToSingle, so null becomes 0 and numeric strings are
        /// parsed under the current culture. This overload has no zero check, so a zero divisor
        /// follows float rules and yields infinity or NaN.
        /// </summary>
        public static float SafeDivision(object f1, object f2, int iPlaces)
        {
            float c1 = Convert.ToSingle(f1);
            float c2 = Convert.ToSingle(f2);
            return c1 / c2;
        }
        /// <summary>
        /// Returns true when sDate2 (MM-DD-YYYY) is more than one year after sDate1. Example:
        /// "03-15-2022" to "03-16-2023" is true, while "03-15-2022" to "03-15-2023" is false
        /// because the same month and day is not enough.
        /// </summary>
        public static bool LongTermGain(string sDate1, string sDate2)
        {
            // Missing or malformed dates count as true rather than false.
            if (string.IsNullOrEmpty(sDate1) || string.IsNullOrEmpty(sDate2)) return true;
            if (sDate1.Length() != 10 || sDate2.Length() != 10) return true;
            string m1 = Left(sDate1, 2);
            string m2 = Left(sDate2, 2);
            string d1 = Mid(sDate1, 3, 2);
            string d2 = Mid(sDate2, 3, 2);
            string y1 = Right(sDate1, 4);
            string y2 = Right(sDate2, 4);
            // A gap of two or more calendar years is enough by itself; with a gap of exactly one,
            // month and day decide, and a gap of zero or less gives false.
            if (StringToInt(y2) - StringToInt(y1) > 1) return true;
            else
                return ((string.Compare(y2, y1) > 0) && ((string.Compare(m2, m1) > 0) || ((string.Compare(m2, m1) == 0) && (string.Compare(d2, d1) > 0))));
        }
        /// <summary>
        /// Same rule as LongTermGain with a five-year threshold: a gap above five years is true,
        /// and a gap of exactly five needs a later month, or the same month and a later day.
        /// </summary>
        public static bool LongTermGain5YR(string sDate1, string sDate2)
        {
            if (string.IsNullOrEmpty(sDate1) || string.IsNullOrEmpty(sDate2)) return true;
            if (sDate1.Length != 10 || sDate2.Length != 10) return true;
            string m1 = Left(sDate1, 2);
            string m2 = Left(sDate2, 2);
            string d1 = Mid(sDate1, 3, 2);
            string d2 = Mid(sDate2, 3, 2);
            string y1 = Right(sDate1, 4);
            string y2 = Right(sDate2, 4);
            if (StringToInt(y2) - StringToInt(y1) > 5) return true;
            else
                return ((Convert.ToInt32(y2) - Convert.ToInt32(y1)) == 5
                    && ((string.Compare(m2, m1) > 0) || ((string.Compare(m2, m1) == 0) && (string.Compare(d2, d1) > 0))));
        }
        /// <summary>
        /// Parses loosely formatted text to an int, returning 0 whenever it cannot.
        /// </summary>
        public static Int32 StringToInt(string sIn)
        {
            // Any capital E gives 0, so scientific notation such as "1E5" and words like "NONE"
            // both yield 0; lowercase letters are removed by the filter below.
            if (sIn.Contains("E")) return 0;
            string sResult = "";
            if (string.IsNullOrEmpty(sIn)) return 0;
            // Keeps digits, '/', '.' and '-'; commas and currency signs go, so "$1,234.56" becomes
            // "1234.56".
            sResult = Regex.Replace(sIn, @"[^0-9/.-]", "");
            if (string.IsNullOrEmpty(sResult)) return 0;

            try
            {
                return (int)Math.Round(Convert.ToDouble(sResult));
            }
            catch
            {
                return 0;
            }
        }
        public static string IntToStr(int iIn)
        {
            return iIn.ToString();
        }
        /// <summary>
        /// Formats only input that is exactly ten characters and all digits: "5551234567" gives
        /// "(555) 123-4567". Punctuated input such as "555-123-4567" has twelve characters and
        /// comes back unchanged.
        /// </summary>
        public static string FormatPhone(string s)
        {
            if (s.Length == 10)
            {
                string sPhone;
                sPhone = NumOnly(s);
                if (sPhone.Length == 10) return "(" + Left(sPhone, 3) + ") " + Mid(sPhone, 3, 3) + "-" + Right(sPhone, 4);
                else return s;
            }
            else return s;
        }
        /// <summary>
        /// Nine digits after stripping give "123-45-6789"; any other count returns the original
        /// text, not the digits.
        /// </summary>
        public static string FormatSSN(string s)
        {
            string sSSN = NumOnly(s);
            if (sSSN.Length == 9) return Left(sSSN, 3) + "-" + Mid(sSSN, 3, 2) + "-" + Right(sSSN, 4);
            else return s;
        }
        /// <summary>
        /// Nine digits give "12345-6789"; otherwise the digit-only string is returned, so "12345"
        /// stays and "1234" or "" come back as they are.
        /// </summary>
        public static string FormatZip(string s)
        {
            string sSP;
            sSP = NumOnly(s);
            if (sSP.Length == 9) return Left(sSP, 5) + "-" + Right(sSP, 4);
            else return sSP;
        }
        /// <summary>
        /// Checks a nine-digit number against fixed number ranges; "DIED" in any case is accepted
        /// and empty input is rejected.
        /// </summary>
        public static bool ValidSSN(string s)
        {
            if (s.IsNullOrEmpty()) return false;
            bool b = true;
            bool valid = true;
            // The marker is accepted before any digit check.
            if (s.ToUpper() == "DIED") return true;
            string sSSN = NumOnly(s);
            // The dashed ddd-dd-dddd form lines up digit by digit with the bounds below, so string
            // comparison orders like the numbers.
            if (sSSN.Length == 9) sSSN = Left(sSSN, 3) + "-" + Mid(sSSN, 3, 2) + "-" + Right(sSSN, 4);
            else
            {
                b = false;
                sSSN = s;
            }
            if (b)
            {
                // The number is rejected only when it lies outside all four open intervals, since
                // every bound is exclusive. "123-45-6789" lies between "001-01-0001" and
                // "690-99-9999" and passes; "700-01-0001" sits on a bound, falls in no interval
                // and fails; any 9xx number fails.
                if (((string.Compare(sSSN, "001-01-0001") <= 0) || (string.Compare("690-99-9999", sSSN) <= 0)) &&
                 ((string.Compare(sSSN, "700-01-0001") <= 0) || (string.Compare("728-99-9999", sSSN) <= 0)) &&
                 ((string.Compare(sSSN, "750-01-0001") <= 0) || (string.Compare("763-99-9999", sSSN) <= 0)) &&
                 ((string.Compare(sSSN, "764-01-0001") <= 0) || (string.Compare("899-99-9999", sSSN) <= 0)))
                {
                    valid = false;
                }
                else
                {
                    valid = true;
                }
                // A last-four of 0000 fails even inside an accepted interval.
                if (Mid(sSSN, 7, 4) == "0000") valid = false;
            }
            // The result is true only when the input had nine digits and passed the range checks.
            bool result;
            if (b) result = true;
            else result = false;
            if (valid && result == true) result = true;
            else result = false;
            return result;
        }
        /// <summary>
        /// Accepts nine digits whose first three lie in 901 to 998, middle two in 71 to 87 or equal
        /// 91, and last four in 0001 to 9998, since every comparison is strict. "912-75-1234"
        /// passes, "912-93-1234" and "900-75-1234" fail.
        /// </summary>
        public static bool ValidITIN(string s)
        {
            bool b = true;
            bool valid = true;
            string sITIN = NumOnly(s);
            if (sITIN.Length() == 9) sITIN = Left(sITIN, 3) + "-" + Mid(sITIN, 3, 2) + "-" + Right(sITIN, 4);
            else
            {
                b = false;
                sITIN = s;
            }
            if (b)
            {
                if (((string.Compare(Mid(sITIN, 0, 3), "900") > 0) && (string.Compare("999", Mid(sITIN, 0, 3)) > 0)
                    && ((
                            (string.Compare(Mid(sITIN, 4, 2), "70") > 0) && (string.Compare("88", Mid(sITIN, 4, 2)) > 0))
                            || ((string.Compare(Mid(sITIN, 4, 2), "90") > 0) && (string.Compare("92", Mid(sITIN, 4, 2)) > 0))
                        )
                    ) && (string.Compare(Mid(sITIN, 7, 4), "0000") > 0 && string.Compare("9999", Mid(sITIN, 7, 4)) > 0))
                    valid = true;
                else valid = false;
            }
            // Input without exactly nine digits is false.
            if (!b) return false;
            else
                return valid;
        }
        /// <summary>
        /// Returns the dashed form for nine digits, the original text for any other count and ""
        /// when there are no digits, and shows a modal note or warning as it goes. The return value
        /// does not say whether the number passed; only the messages do.
        /// </summary>
        public static string ValidateSSN_ATIN_ITIN(string s)
        {
            bool b = true;
            bool valid = true;
            string sSSN = NumOnly(s);
            if (sSSN.Length == 0) return sSSN;
            if (sSSN.Length == 9) sSSN = Left(sSSN, 3) + "-" + Mid(sSSN, 3, 2) + "-" + Right(sSSN, 4);
            else
            {
                b = false;
                sSSN = s;
            }

            // The checks run in order and the first match wins: ITIN groups, then group 93, then
            // the same four number ranges as ValidSSN.
            if (b)
            {
                // The accepted ITIN groups are 71 to 87, 91 and 95 to 98, as in ValidSSN_ATIN_ITIN.
                if (((string.Compare(Mid(sSSN, 0, 3), "900") > 0) && (string.Compare("999", Mid(sSSN, 0, 3)) > 0)
                    && ((string.Compare(Mid(sSSN, 4, 2), "70") > 0) && (string.Compare("88", Mid(sSSN, 4, 2)) > 0)
                    || ((string.Compare(Mid(sSSN, 4, 2), "90") > 0) && (string.Compare("92", Mid(sSSN, 4, 2)) > 0))
                    || ((string.Compare(Mid(sSSN, 4, 2), "94") > 0) && (string.Compare("99", Mid(sSSN, 4, 2)) > 0)))
                    && (string.Compare(Mid(sSSN, 7, 4), "0000") > 0) && (string.Compare("9999", Mid(sSSN, 7, 4)) > 0)))
                {
                    ShowMessage("Note: The Social Security number you just entered is an ITIN.");
                    valid = true;
                }
                else
                    if (((string.Compare(Mid(sSSN, 0, 3), "900") > 0) && (string.Compare("999", Mid(sSSN, 0, 3)) > 0)
                        && (Mid(sSSN, 4, 2) == "93")
                        && ((string.Compare(Mid(sSSN, 7, 4), "0000") > 0) && (string.Compare("9999", Mid(sSSN, 7, 4)) > 0))))
                {
                    ShowMessage("Note: The Social Security number you just entered is an ATIN.");
                    valid = true;
                }
                else
                {
                    if (((string.Compare(sSSN, "001-01-0001") <= 0) || (string.Compare("690-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "700-01-0001") <= 0) || (string.Compare("728-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "750-01-0001") <= 0) || (string.Compare("763-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "764-01-0001") <= 0) || (string.Compare("899-99-9999", sSSN) <= 0)))
                    {
                        valid = false;
                    }
                    else
                    {
                        valid = true;
                    }
                }
            }

            // A wrong digit count is forced invalid so the warning appears.
            if (!b) valid = false;
            if (!valid) ShowMessage("The Social Security number you just entered appears to be invalid. Please check your input.");
            s = sSSN;

            return sSSN;
        }
        /// <summary>
        /// Silent, bool-returning counterpart of ValidateSSN_ATIN_ITIN with the same three-step
        /// check and no messages; "DIED" passes and input without nine digits is false.
        /// </summary>
        public static bool ValidSSN_ATIN_ITIN(string s)
        {
            bool b = true;
            bool valid = false;
            if (s.UpperCase() == "DIED") return true;
            string sSSN = NumOnly(s);
            if (sSSN.Length() == 9) sSSN = Left(sSSN, 3) + "-" + Mid(sSSN, 3, 2) + "-" + Right(sSSN, 4);
            else
            {
                b = false;
                sSSN = s;
            }
            if (b)
            {
                if (((string.Compare(Mid(sSSN, 0, 3), "900") > 0) && (string.Compare("999", Mid(sSSN, 0, 3)) > 0)
                    && ((string.Compare(Mid(sSSN, 4, 2), "70") > 0) && (string.Compare("88", Mid(sSSN, 4, 2)) > 0)
                    || ((string.Compare(Mid(sSSN, 4, 2), "90") > 0) && (string.Compare("92", Mid(sSSN, 4, 2)) > 0))
                    || ((string.Compare(Mid(sSSN, 4, 2), "94") > 0) && (string.Compare("99", Mid(sSSN, 4, 2)) > 0)))
                    && (string.Compare(Mid(sSSN, 7, 4), "0000") > 0) && (string.Compare("9999", Mid(sSSN, 7, 4)) > 0)))
                {
                    valid = true;
                }
                else
                    if (((string.Compare(Mid(sSSN, 0, 3), "900") > 0) && (string.Compare("999", Mid(sSSN, 0, 3)) > 0)
                        && (Mid(sSSN, 4, 2) == "93")
                        && (string.Compare(Mid(sSSN, 7, 4), "0000") > 0) && (string.Compare("9999", Mid(sSSN, 7, 4)) > 0)))
                {
                    valid = true;
                }
                else
                {
                    if (((string.Compare(sSSN, "001-01-0001") <= 0) || (string.Compare("690-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "700-01-0001") <= 0) || (string.Compare("728-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "750-01-0001") <= 0) || (string.Compare("763-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "764-01-0001") <= 0) || (string.Compare("899-99-9999", sSSN) <= 0)))
                    {
                        valid = false;
                    }
                    else
                    {
                        valid = true;
                    }
                }
            }

            if (!b) return false;
            else return valid;
        }
        /// <summary>
        /// Like ValidateSSN_ATIN_ITIN but with the four number ranges only, so every 9xx number
        /// triggers the warning. Example: "912751234" shows the warning yet still returns
        /// "912-75-1234", so callers cannot read validity from the return value.
        /// </summary>
        public static string ValidateSSN(string s)
        {
            bool b = true;
            bool valid = true;
            string sSSN = NumOnly(s);
            if (sSSN.Length == 0) return sSSN;

            if (sSSN.Length == 9) sSSN = Left(sSSN, 3) + "-" + Mid(sSSN, 3, 2) + "-" + Right(sSSN, 4);
            else
            {
                b = false;
                sSSN = s;
            }

            if (b)
            {

                if (((string.Compare(sSSN, "001-01-0001") <= 0) || (string.Compare("690-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "700-01-0001") <= 0) || (string.Compare("728-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "750-01-0001") <= 0) || (string.Compare("763-99-9999", sSSN) <= 0)) &&
                        ((string.Compare(sSSN, "764-01-0001") <= 0) || (string.Compare("899-99-9999", sSSN) <= 0)))
                {
                    valid = false;
                }
                else
                {
                    valid = true;
                }
            }
            if (!b) valid = false;
            if (!valid) ShowMessage("The Social Security number you just entered appears to be invalid. Please check your input.");
            s = sSSN;
            return sSSN;
        }
        /// <summary>
        /// Classifies nine digits as 2, 1 or 0 using inclusive bounds, unlike the strict ones in
        /// the validators. First three 900-999 with middle two 70-88, 90-92 or 94-99 gives 2; first
        /// three 900-999 with middle two 93 gives 1, because every group from 94 up is already
        /// taken by the first test. Everything else, including other digit counts, gives 0.
        /// Example: "912930000" gives 1.
        /// </summary>
        public static Int32 SSN_ATIN_ITIN(string s)
        {
            Int32 iReturn;
            bool b;
            string sSSN = NumOnly(s);
            string Num1;
            string Temp;
            string Num2;
            string Num3;

            Num1 = Left(sSSN, 3);
            Temp = Left(sSSN, 2);
            Num2 = Mid(sSSN, 3, 2);
            Num3 = Right(sSSN, 4);

            if (sSSN.Length() == 9) b = true;
            else b = false;
            if (b)
            {
                if (((string.Compare(Num1, "900") >= 0) && (string.Compare("999", Num1) >= 0)
                    && ((string.Compare(Num2, "70") >= 0) && (string.Compare("88", Num2) >= 0)
                    || ((string.Compare(Num2, "90") >= 0) && (string.Compare("92", Num2) >= 0))
                    || ((string.Compare(Num2, "94") >= 0) && (string.Compare("99", Num2) >= 0)))
                    && (string.Compare(Num3, "0000") >= 0) && (string.Compare("9999", Num3) >= 0)))
                {
                    iReturn = 2;
                }
                else
                    if (((string.Compare(Num1, "900") >= 0) && (string.Compare("999", Num1) >= 0)
                        && (string.Compare(Num2, "93") >= 0)
                        && ((string.Compare(Num3, "0000") >= 0) && (string.Compare("9999", Num3) >= 0))))
                {
                    iReturn = 1;
                }
                else iReturn = 0;
            }
            else
                iReturn = 0;
            return iReturn;
        }
        /// <summary>
        /// No digits gives ""; nine digits give "12345-6789"; five digits are returned as digits;
        /// any other count returns the original text and shows a warning.
        /// </summary>
        public static string ValidateZip(string s)
        {
            bool b = true;
            string sZip = NumOnly(s);
            if (sZip.Length == 0) return sZip;
            if (sZip.Length == 9) sZip = Left(sZip, 5) + "-" + Right(sZip, 4);
            else
            {
                if (sZip.Length != 5)
                {
                    sZip = s;
                    b = false;
                }
            }
            if (!b) ShowMessage("The Zip Code you just entered appears to be invalid. Please check your input.");
            s = sZip;
            return sZip;
        }
        /// <summary>
        /// Removes every character that is not a digit, an ASCII letter, a space or one of
        /// sSpecialChars, and lists the removed ones in one message. Example: "A#B" returns "AB"
        /// and reports "#".
        /// </summary>
        public static string ValidateCharCheckAN(string sIN, string sSpecialChars)
        {
            string sValid = @"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ abcdefghijklmnopqurstuvwxyz" + sSpecialChars;
            string sTemp;
            string sInv = "";
            string sIN2 = "";



            // The loop runs to i equal to the length; that last Mid returns "", which IndexOf
            // finds at position 0, so nothing is added.
            for (int i = 0; i <= sIN.Length(); i++)
            {
                sTemp = Mid(sIN, i, 1);
                if (sValid.IndexOf(sTemp) != -1) sIN2 += sTemp;
                else sInv += sTemp;
            }
            if (sInv != "") ShowMessage("The data entered contains invalid characters that will cause ELF to reject. The following characters were removed \"" + sInv + "\"");
            return sIN2;
        }
        /// <summary>
        /// Nine digits give "12-3456789"; any other count returns the digit-only string.
        /// </summary>
        public static string FormatEIN(string s)
        {
            string sEIN = NumOnly(s);
            if (sEIN.Length == 9) return Left(sEIN, 2) + "-" + Right(sEIN, 7);
            else return sEIN;
        }
        /// <summary>
        /// Shows a modal input box and returns its text parsed by StringToInt, so blank or
        /// non-numeric entries give 0. Closing by the title bar also returns whatever was typed.
        /// Reading textBox after ShowDialog works because a form shown modally is hidden, not
        /// disposed, when closed, hence the explicit Dispose afterwards.
        /// </summary>
        public static Int32 GetInt(string text, string caption)
        {
            System.Windows.Forms.Form prompt = new System.Windows.Forms.Form() { Width = 500, Height = 150, FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog, Text = caption, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen };
            System.Windows.Forms.Label textLabel = new System.Windows.Forms.Label() { Left = 50, Top = 20, Text = text, Width = 400 };
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox() { Left = 50, Top = 50, Width = 400 };
            System.Windows.Forms.Button confirmation = new System.Windows.Forms.Button() { Text = "Ok", Left = 350, Width = 100, Top = 70 };
            // Close ends the ShowDialog call below.
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(textBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            // AcceptButton lets Enter close the dialog just like clicking Ok.
            prompt.AcceptButton = confirmation;
            prompt.ShowDialog();
            Int32 iResult = SelnerelUtils.StringToInt(textBox.Text);
            prompt.Dispose();
            return iResult;
        }
        /// <summary>
        /// Same dialog as GetInt, returning the raw text, or "" if nothing was typed; closing the
        /// window is not told apart from Ok.
        /// </summary>
        public static string GetString(string text, string caption)
        {
            System.Windows.Forms.Form prompt = new System.Windows.Forms.Form() { Width = 500, Height = 150, FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog, Text = caption, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen };
            System.Windows.Forms.Label textLabel = new System.Windows.Forms.Label() { Left = 50, Top = 20, Text = text, Width = 400 };
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox() { Left = 50, Top = 50, Width = 400 };
            System.Windows.Forms.Button confirmation = new System.Windows.Forms.Button() { Text = "Ok", Left = 350, Width = 100, Top = 70 };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(textBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            prompt.AcceptButton = confirmation;
            prompt.ShowDialog();
            string sResult = textBox.Text;
            prompt.Dispose();
            return sResult;
        }
        /// <summary>
        /// startText is placed in the box before the dialog opens, so the user edits an existing
        /// value; the returned text is whatever the box holds on close.
        /// </summary>
        public static string GetString(string text, string caption, string startText)
        {
            System.Windows.Forms.Form prompt = new System.Windows.Forms.Form() { Width = 500, Height = 150, FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog, Text = caption, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen };
            System.Windows.Forms.Label textLabel = new System.Windows.Forms.Label() { Left = 50, Top = 20, Text = text, Width = 300 };
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox() { Left = 50, Top = 50, Width = 400 };
            System.Windows.Forms.Button confirmation = new System.Windows.Forms.Button() { Text = "Ok", Left = 350, Width = 100, Top = 70 };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(textBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            prompt.AcceptButton = confirmation;
            textBox.Text = startText;
            prompt.ShowDialog();
            string sResult = textBox.Text;
            prompt.Dispose();
            return sResult;
        }
        /// <summary>
        /// PasswordChar only masks the display; the typed text is returned as entered.
        /// </summary>
        public static string GetPassword(string text, string caption)
        {
            System.Windows.Forms.Form prompt = new System.Windows.Forms.Form() { Width = 500, Height = 150, FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog, Text = caption, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen };
            System.Windows.Forms.Label textLabel = new System.Windows.Forms.Label() { Left = 50, Top = 20, Text = text };
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox() { Left = 50, Top = 50, Width = 400 };
            textBox.PasswordChar = '*';
            System.Windows.Forms.Button confirmation = new System.Windows.Forms.Button() { Text = "Ok", Left = 350, Width = 100, Top = 70 };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(textBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            prompt.AcceptButton = confirmation;
            prompt.ShowDialog();
            string sResult = textBox.Text;
            prompt.Dispose();
            return sResult;
        }
        /// <summary>
        /// Both boxes start from the ref values, and both refs are overwritten with whatever the
        /// boxes hold when the dialog closes, without date checks or formatting.
        /// </summary>
        public static void GetDateRange(string text, string caption, ref string DateFrom, ref string DateTo)
        {
            System.Windows.Forms.Form prompt = new System.Windows.Forms.Form() { Width = 600, Height = 150, FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog, Text = caption, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen };
            System.Windows.Forms.Label textLabel = new System.Windows.Forms.Label() { Left = 275, Top = 20, Text = text };
            System.Windows.Forms.Label DateFromLabel = new System.Windows.Forms.Label() { Left = 50, Top = 50, Text = "Date From" };
            System.Windows.Forms.TextBox DateFromBox = new System.Windows.Forms.TextBox() { Left = 150, Top = 50, Width = 125, Text = DateFrom };
            System.Windows.Forms.Label DateToLabel = new System.Windows.Forms.Label() { Left = 300, Top = 50, Text = "Date To" };
            System.Windows.Forms.TextBox DateToBox = new System.Windows.Forms.TextBox() { Left = 400, Top = 50, Width = 125, Text = DateTo };
            System.Windows.Forms.Button confirmation = new System.Windows.Forms.Button() { Text = "Ok", Left = 350, Width = 100, Top = 80 };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(DateFromLabel);
            prompt.Controls.Add(DateFromBox);
            prompt.Controls.Add(DateToLabel);
            prompt.Controls.Add(DateToBox);

            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            prompt.AcceptButton = confirmation;
            prompt.ShowDialog();
            DateFrom = DateFromBox.Text;
            DateTo = DateToBox.Text;
            prompt.Dispose();
        }
        /// <summary>
        /// DateFormat rebuilds the text as MM/DD/YYYY, then DateTime.Parse reads it under the
        /// current culture, so the month-first layout parses as intended only where the culture
        /// reads month first; unparseable text throws FormatException.
        /// </summary>
        public static DateTime StringToTDateTime(string sDate)
        {
            return DateTime.Parse(DateFormat(sDate, "MM/DD/YYYY"));
        }
        /// <summary>
        /// Shifts the rows after iRow up by one. iRows must be less than the array's row count
        /// because row i+1 is read. The last row read, iRows, is cleared afterwards.
        /// </summary>
        public static void DeleteIntArrayRow(ref int[,] aIn, int iRow, int iRows, int iCols)
        {
            // Example with rows {a, b, c, d}, iRow 1 and iRows 3: rows 2 and 3 move up and row 3
            // is zeroed, leaving {a, c, d, 0}.
            for (int i = iRow; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++) aIn[i, j] = aIn[i + 1, j];
            }
            int i2 = iRows;
            for (int j = 0; j < iCols; j++) aIn[i2, j] = 0;
        }
        /// <summary>
        /// Float version of DeleteIntArrayRow: rows iRow+1 to iRows move up one and row iRows is
        /// set to 0; iRows must be below the row count.
        /// </summary>
        public static void DeleteFloatArrayRow(ref float[,] aIn, int iRow, int iRows, int iCols)
        {
            for (int i = iRow; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++) aIn[i, j] = aIn[i + 1, j];
            }
            int i2 = iRows;
            for (int j = 0; j < iCols; j++) aIn[i2, j] = 0;
        }
        /// <summary>
        /// Double version of the same row shift; row iRows is cleared to 0 afterwards.
        /// </summary>
        public static void DeleteDoubleArrayRow(ref double[,] aIn, int iRow, int iRows, int iCols)
        {
            for (int i = iRow; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++) aIn[i, j] = aIn[i + 1, j];
            }
            int i2 = iRows;
            for (int j = 0; j < iCols; j++) aIn[i2, j] = 0;
        }

        /// <summary>
        /// String version of the row shift; the freed row iRows is filled with "" instead of null.
        /// </summary>
        public static void DeleteStringArrayRow(ref string[,] aIn, int iRow, int iRows, int iCols)
        {
            for (int i = iRow; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++) aIn[i, j] = aIn[i + 1, j];
            }
            int i2 = iRows;
            for (int j = 0; j < iCols; j++) aIn[i2, j] = "";
        }
        /// <summary>
        /// Bool version of the row shift; the freed row iRows is set to false.
        /// </summary>
        public static void DeleteBoolArrayRow(ref bool[,] aIn, int iRow, int iRows, int iCols)
        {
            for (int i = iRow; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++) aIn[i, j] = aIn[i + 1, j];
            }
            int i2 = iRows;
            for (int j = 0; j < iCols; j++) aIn[i2, j] = false;
        }
        /// <summary>
        /// iMax is the last used index and must be below the array length, since a[i + 1] and
        /// a[iMax] are written. Example: {T, F, T, T}, iDel 1, iMax 3 gives {T, T, T, F}.
        /// </summary>
        public static void DeleteArrayItem(bool[] a, int iDel, int iMax)
        {
            int i = 0;
            for (i = iDel; i < iMax; i++) a[i] = a[i + 1];
            a[iMax] = false;

        }
        /// <summary>
        /// Example: {5, 6, 7, 8}, iDel 1, iMax 3 gives {5, 7, 8, 0}.
        /// </summary>
        public static void DeleteArrayItem(int[] a, int iDel, int iMax)
        {
            for (int i = iDel; i < iMax; i++) a[i] = a[i + 1];
            a[iMax] = 0;

        }
        /// <summary>
        /// Same shift for strings; the freed last slot is set to "".
        /// </summary>
        public static void DeleteArrayItem(string[] a, int iDel, int iMax)
        {
            for (int i = iDel; i < iMax; i++) a[i] = a[i + 1];
            a[iMax] = "";
        }
        /// <summary>
        /// Same shift for doubles; the freed last slot is set to 0.
        /// </summary>
        public static void DeleteArrayItem(double[] a, int iDel, int iMax)
        {
            for (int i = iDel; i < iMax; i++) a[i] = a[i + 1];
            a[iMax] = 0;

        }
        /// <summary>
        /// Same shift for floats; the freed last slot is set to 0.
        /// </summary>
        public static void DeleteArrayItem(float[] a, int iDel, int iMax)
        {
            for (int i = iDel; i < iMax; i++) a[i] = a[i + 1];
            a[iMax] = 0;

        }
        /// <summary>
        /// Local date; '-' is not a format specifier, so the hyphens are literal and the result has
        /// the MM-DD-YYYY layout that Days, MonthsHeld and JulianDay read.
        /// </summary>
        public static string SystemDate()
        {
            return DateTime.Now.ToString("MM-dd-yyyy");
        }
        /// <summary>
        /// Status 2 splits the amount in two, with the remainder on the second share; any other
        /// status puts it all on the first. Math.Round rounds halves to even: 101 gives 50.5, so 50
        /// and 51, while 103 gives 51.5, so 52 and 51.
        /// </summary>
        public static void SplitTS(Int32 iFilingStatus, Int32 iAmt, ref Int32 iTP, ref Int32 iSP)
        {
            if (iFilingStatus == 2)
            {
                iTP = (Int32)Math.Round(iAmt * .5f);
                iSP = iAmt - iTP;
            }
            else
            {
                iTP = iAmt;
                iSP = 0;
            }
        }
        /// <summary>
        /// Builds sEFIN padded to six characters, the four-digit year, the three-digit day of year,
        /// a letter for the hour, then two digits each for minutes, seconds and hundredths.
        /// Example: EFIN "123456" at 14:05:09.437 on day 32 gives "1234562024032o050944".
        /// </summary>
        public static string GetNewSubID(string sEFIN, string sYear)
        {
            string sSubID = "";
            string sDate = SelnerelUtils.SystemDate();
            int iYear = SelnerelUtils.StringToInt(SelnerelUtils.Right(sDate, 4));
            // PadRight pads a short EFIN with spaces but does not cut a long one, so a longer
            // value shifts every later field.
            sSubID = sEFIN.PadRight(6) + iYear;
            Int32 iDay = SelnerelUtils.JulianDay();
            sSubID = sSubID + iDay.ToString("000");
            DateTime dt = DateTime.Now;
            Int32 iHour, iMin, iSec, iHSec;
            iHour = SelnerelUtils.StringToInt(dt.Hour.ToString());
            iMin = SelnerelUtils.StringToInt(dt.Minute.ToString());
            iSec = SelnerelUtils.StringToInt(dt.Second.ToString());
            iHSec = SelnerelUtils.StringToInt(dt.Millisecond.ToString());
            String sHour, sMin, sSec, sHSec;
            sHour = dt.Hour.ToString("00");
            sHour = SelnerelUtils.ConvertHourToAlpha(sHour);
            sMin = dt.Minute.ToString("00");
            sSec = dt.Second.ToString("00");
            // Milliseconds become hundredths: 437 / 10 = 43.7 rounds to 44. 995 to 999 give 99.5
            // and up, which rounds to 100, so the check below falls back to "00" to keep two
            // digits.
            iHSec = (Int32)Math.Round(SelnerelUtils.SafeDivision(iHSec, 10));
            if (iHSec < 100) sHSec = iHSec.ToString("00");
            else sHSec = "00";
            sSubID = sSubID + sHour;
            sSubID = sSubID + sMin;
            sSubID = sSubID + sSec;
            sSubID = sSubID + sHSec;
            return sSubID;
        }
        /// <summary>
        /// Day of the year, counted from December 31 of the previous year: January 1 gives 1 and
        /// February 1 gives 32.
        /// </summary>
        public static Int32 JulianDay()
        {

            string sSystemDate = SelnerelUtils.SystemDate();
            Int32 iPriorToday = SelnerelUtils.StringToInt(SelnerelUtils.Right(sSystemDate, 4)) - 1;
            Int32 iJulianDay = SelnerelUtils.Days("12-31-" + IntToStr(iPriorToday), sSystemDate);
            return iJulianDay;
        }
        /// <summary>
        /// Whole days from sDate1 to sDate2, both MM-DD-YYYY, negative when sDate2 is earlier;
        /// wrong lengths give 0. Example: "12-31-2023" to "02-01-2024" gives 32. Non-numeric parts
        /// become 0 through StringToInt, an invalid month or day, so the DateTime constructor
        /// throws.
        /// </summary>
        public static Int32 Days(string sDate1, string sDate2)
        {
            if (sDate1.Length() != 10 || sDate2.Length() != 10) return 0;
            DateTime myDate1 = new DateTime(SelnerelUtils.StringToInt(SelnerelUtils.Right(sDate1, 4)), SelnerelUtils.StringToInt(SelnerelUtils.Left(sDate1, 2)), SelnerelUtils.StringToInt(SelnerelUtils.Mid(sDate1, 3, 2)));
            DateTime myDate2 = new DateTime(SelnerelUtils.StringToInt(SelnerelUtils.Right(sDate2, 4)), SelnerelUtils.StringToInt(SelnerelUtils.Left(sDate2, 2)), SelnerelUtils.StringToInt(SelnerelUtils.Mid(sDate2, 3, 2)));
            Int32 days = (Int32)(myDate2 - myDate1).TotalDays;
            return days;
        }
        /// <summary>
        /// Lets GetNewSubID spend one character on the hour. Input must be the two-digit form that
        /// Hour.ToString("00") produces; anything else, such as "7", returns "".
        /// </summary>
        public static string ConvertHourToAlpha(string sHour)
        {
            //      00  a
            //01    b
            //02    c
            //03    d
            //04    e
            //05    f
            //06    g
            //07    h
            //08    i
            //09    j
            //10    k
            //11    l
            //12    m
            //13    n
            //14    o
            //15    p
            //16    q
            //17    r
            //18    s
            //19    t
            //20    u
            //21    v
            //22    w
            //23    x
            if (sHour == "00") return "a";
            else
                if (sHour == "01") return "b";
            else
                if (sHour == "02") return "c";
            else
                if (sHour == "03") return "d";
            else
                if (sHour == "04") return "e";
            else
                if (sHour == "05") return "f";
            else
                if (sHour == "06") return "g";
            else
                if (sHour == "07") return "h";
            else
                if (sHour == "08") return "i";
            else
                if (sHour == "09") return "j";
            else
                if (sHour == "10") return "k";
            else
                if (sHour == "11") return "l";
            else
                if (sHour == "12") return "m";
            else
                if (sHour == "13") return "n";
            else
                if (sHour == "14") return "o";
            else
                if (sHour == "15") return "p";
            else
                if (sHour == "16") return "q";
            else
                if (sHour == "17") return "r";
            else
                if (sHour == "18") return "s";
            else
                if (sHour == "19") return "t";
            else
                if (sHour == "20") return "u";
            else
                if (sHour == "21") return "v";
            else
                if (sHour == "22") return "w";
            else
                if (sHour == "23") return "x";
            else return "";

        }
        /// <summary>
        /// Accepts exactly nine digits with an allowed two-digit prefix and a matching check digit.
        /// Example: "123456780" has prefix 12, weighted sum 150 and check digit 0, so it passes.
        /// </summary>
        public static bool ValidRTN(string sRTN)
        {
            string RTNNumbers = NumOnly(sRTN);
            // Any space, dash or other character makes the digit-only string differ from the
            // input, so such input fails.
            if (RTNNumbers.Length() != 9 || RTNNumbers != sRTN) return false;
            string sFirst = Left(RTNNumbers, 2);
            // The first two digits must lie in 01 to 12 or 21 to 32, both ends included; two-digit
            // strings compare like their numbers.
            bool b1 = (string.Compare(sFirst, "01") > 0) || (string.Compare(sFirst, "01") == 0);
            bool b2 = (string.Compare("12", sFirst) > 0) || (string.Compare("12", sFirst) == 0);
            bool b3 = (string.Compare(sFirst, "21") > 0) || (string.Compare(sFirst, "21") == 0);
            bool b4 = (string.Compare("32", sFirst) > 0) || (string.Compare("32", sFirst) == 0);
            if (!(b1 && b2 || (b3 && b4))) return false;

            // Weights 3, 7, 1 repeat across the first eight digits.
            int[] w = new int[8];
            w[0] = 3;
            w[1] = 7;
            w[2] = 1;
            w[3] = 3;
            w[4] = 7;
            w[5] = 1;
            w[6] = 3;
            w[7] = 7;
            int i;
            int n;
            n = 0;
            for (i = 0; i < 8; i++)
            {
                Int32 iNum = Convert.ToInt32(Mid(RTNNumbers, i, 1));
                n = n + iNum * w[i];
            }
            // n becomes the distance from the sum up to the next multiple of ten: 150 gives (15 +
            // 1) * 10 - 150 = 10, which the next line turns into 0, and 147 gives 3.
            n = (n / 10 + 1) * 10 - n;
            if (n == 10) n = 0;
            if (n != StringToInt(Mid(RTNNumbers, 8, 1))) return false;
            return true;

        }
        /// <summary>
        /// Splits "FIRST M LAST JR" into first "FIRST", middle "M", last "LAST" and suffix "JR". A
        /// name without any space leaves all four outputs empty.
        /// </summary>
        public static void SplitName(string sName, ref string sFirst, ref string sMiddle, ref string sLast, ref string sSuffix)
        {
            Int32 iLoc = sName.IndexOf(" ");
            sFirst = "";
            sLast = "";
            sMiddle = "";
            sSuffix = "";
            if (iLoc != -1)
            {
                sFirst = Left(sName, iLoc);
                // The remainder keeps its leading space, which the next Trim removes.
                sName = Mid(sName, iLoc);
                sName = sName.Trim();
                // A middle initial is taken only when the remainder begins with one character
                // followed by a space; a longer middle name stays part of the last name.
                if (sName.IndexOf(" ") == 1)
                {
                    sMiddle = Left(sName, 1);
                    sLast = Mid(sName, 2);
                    sLast = sLast.Trim();
                }
                else
                {
                    sLast = sName;
                    sLast = sLast.Trim();
                }
                // Any space left in the last name starts the suffix, so "FIRST VAN DYKE" gives
                // last "VAN" and suffix "DYKE".
                iLoc = sLast.IndexOf(" ");
                if (iLoc != -1)
                {
                    sSuffix = Mid(sLast, iLoc).Trim();
                    sLast = Left(sLast, iLoc);
                }
            }

        }
        /// <summary>
        /// Turns one uppercased full name into "FIRST M&lt;LAST" or "FIRST&lt;REST". Example:
        /// "First M Last" gives "FIRST M&lt;LAST".
        /// </summary>
        public static string ELFName(string sName)
        {
            string sResult = "";
            if(sName.IsNullOrEmpty())return "";
            sName = sName.UpperCase();
            // A name containing '&' skips all processing and returns "".
            if (sName.Contains("&"))
            {
            }
            else
            {
                string sNext, sRest, sMI;
                int i = sName.IndexOf(" ");
                // A name with no space, or one starting with a space, also returns "".
                if (i > 0)
                {
                    sNext = Left(sName, i);
                    sRest = Mid(sName, i + 1);
                    
                    int j = sRest.IndexOf(" ");
                    if (j == 1)
                    {
                        sMI = Left(sRest, 1);
                        sRest = Mid(sRest, 2);
                        sResult = sNext + " " + sMI + "<" + sRest;
                    }
                    else
                    {
                        sResult = sNext + "<" + sRest;
                    }
                }
            }
            return sResult;
        }
        /// <summary>
        /// Builds "FIRST M&lt;LAST&lt;JR" from separate parts, leaving out an empty middle or
        /// suffix. Each part is uppercased before CharKeep, which keeps only capitals, '&amp;' and
        /// '-', so digits, spaces and apostrophes disappear.
        /// </summary>
        public static string ELFName(string sTPFirst, string sTPMiddle, string sTPLast, string sTPSuffix)
        {
            string sValid = "ABCDEFGHIJKLMNOPQRSTUVWXYZ&-";
            sTPFirst = CharKeep(sTPFirst.UpperCase(), sValid);
            sTPMiddle = CharKeep(sTPMiddle.UpperCase(), sValid);
            sTPLast = CharKeep(sTPLast.UpperCase(), sValid);
            sTPSuffix = CharKeep(sTPSuffix.UpperCase(), sValid);
            string result;
            result = sTPFirst;
            if (sTPMiddle != "")
                result = result + " " + sTPMiddle;
            result = result + "<" + sTPLast;
            if (sTPSuffix != "") result = result + "<" + sTPSuffix;
            return result;
        }
        /// <summary>
        /// Declared without public or static, so it is private and needs an instance. Builds a
        /// joint name line for two people from the same filtered parts as the four-argument
        /// overload.
        /// </summary>
        string ELFName(string sTPFirst, string sTPMiddle, string sTPLast, string sTPSuffix, string sSPFirst, string sSPMiddle, string sSPLast, string sSPSuffix)
        {
            string sValid = "ABCDEFGHIJKLMNOPQRSTUVWXYZ&-";
            string result;
            sTPFirst = CharKeep(sTPFirst.UpperCase(), sValid);
            sTPMiddle = CharKeep(sTPMiddle.UpperCase(), sValid);
            sTPLast = CharKeep(sTPLast.UpperCase(), sValid);
            sTPSuffix = CharKeep(sTPSuffix.UpperCase(), sValid);
            sSPFirst = CharKeep(sSPFirst.UpperCase(), sValid);
            sSPMiddle = CharKeep(sSPMiddle.UpperCase(), sValid);
            sSPLast = CharKeep(sSPLast.UpperCase(), sValid);
            sSPSuffix = CharKeep(sSPSuffix.UpperCase(), sValid);
            result = sTPFirst;
            if (sTPMiddle != "")
                result = result + " " + sTPMiddle;
            // Different last names give "FIRST M<LAST<JR & SFIRST SM SLAST"; without a suffix the
            // taxpayer part ends in "<" followed directly by "& ".
            if (sSPLast != sTPLast)
            {
                result = result + "<" + sTPLast;
                if (sTPSuffix != "") result = result + "<" + sTPSuffix + " "; else result = result + "<";
                result = result + "& " + sSPFirst;
                if (sSPMiddle != "")
                    result = result + " " + sSPMiddle;
                result = result + " " + sSPLast;
            }
            else
            {
                // A shared last name appears once at the end: "FIRST M & SFIRST SM<LAST<JR".
                result = result + " & " + sSPFirst;
                if (sSPMiddle != "")
                    result = result + " " + sSPMiddle;
                result = result + "<" + sTPLast;
                if (sTPSuffix != "") result = result + "<" + sTPSuffix;
            }
            return result;
        }
        /// <summary>
        /// Like the four-argument ELFName, adding DECD after the suffix when sTPDeath is anything
        /// other than "", null included: "FIRST&lt;LAST&lt;JR DECD" or "FIRST&lt;LAST&lt;DECD".
        /// </summary>
        public static string ELFNameD(string sTPFirst, string sTPMiddle, string sTPLast, string sTPSuffix, string sTPDeath)
        {
            string sValid = "ABCDEFGHIJKLMNOPQRSTUVWXYZ&-";
            string result;
            sTPFirst = CharKeep(sTPFirst.UpperCase(), sValid);
            sTPMiddle = CharKeep(sTPMiddle.UpperCase(), sValid);
            sTPLast = CharKeep(sTPLast.UpperCase(), sValid);
            sTPSuffix = CharKeep(sTPSuffix.UpperCase(), sValid);
            result = sTPFirst;
            if (sTPMiddle != "")
                result = result + " " + sTPMiddle;
            result = result + "<" + sTPLast;
            if (sTPDeath != "")
            {
                if (sTPSuffix != "") result = result + "<" + sTPSuffix + " DECD"; else result = result + "<DECD";
            }
            else
            {
                if (sTPSuffix != "") result = result + "<" + sTPSuffix;
            }
            return result;
        }
        /// <summary>
        /// Joint version with a DECD marker per person. Different last names put the taxpayer's
        /// marker after the suffix and the spouse's at the very end. A shared last name puts each
        /// marker after that person's first and middle names: "FIRST DECD &amp; SFIRST&lt;LAST".
        /// </summary>
        public static string ELFNameD(string sTPFirst, string sTPMiddle, string sTPLast, string sTPSuffix, string sTPDeath, string sSPFirst, string sSPMiddle, string sSPLast, string sSPSuffix, string sSPDeath)
        {
            string sValid = "ABCDEFGHIJKLMNOPQRSTUVWXYZ&-";
            string result;
            sTPFirst = CharKeep(sTPFirst.UpperCase(), sValid);
            sTPMiddle = CharKeep(sTPMiddle.UpperCase(), sValid);
            sTPLast = CharKeep(sTPLast.UpperCase(), sValid);
            sTPSuffix = CharKeep(sTPSuffix.UpperCase(), sValid);
            sSPFirst = CharKeep(sSPFirst.UpperCase(), sValid);
            sSPMiddle = CharKeep(sSPMiddle.UpperCase(), sValid);
            sSPLast = CharKeep(sSPLast.UpperCase(), sValid);
            sSPSuffix = CharKeep(sSPSuffix.UpperCase(), sValid);
            result = sTPFirst;
            if (sTPMiddle != "")
                result = result + " " + sTPMiddle;
            if (sSPLast != sTPLast)
            {
                result = result + "<" + sTPLast;
                if (sTPDeath != "")
                {
                    if (sTPSuffix != "") result = result + "<" + sTPSuffix + " DECD "; else result = result + "<DECD ";
                }
                else
                {
                    if (sTPSuffix != "") result = result + "<" + sTPSuffix + " "; else result = result + "<";
                }
                result = result + "& " + sSPFirst;
                if (sSPMiddle != "")
                    result = result + " " + sSPMiddle;
                result = result + " " + sSPLast;
                if (sSPDeath != "") result = result + " DECD";
            }
            else
            {
                if (sTPDeath != "") result = result + " DECD";
                result = result + " & " + sSPFirst;
                if (sSPMiddle != "")
                    result = result + " " + sSPMiddle;
                if (sSPDeath != "") result = result + " DECD";
                result = result + "<" + sTPLast;
                if (sTPSuffix != "") result = result + "<" + sTPSuffix;
            }
            return result;

        }
        /// <summary>
        /// Moves WPF keyboard focus to the next control in tab order; it needs a focused element
        /// that is a UIElement.
        /// </summary>
        public static void Tab()
        {
            var focusedControl = System.Windows.Input.Keyboard.FocusedElement as UIElement;
            focusedControl.MoveFocus(
                new TraversalRequest(FocusNavigationDirection.Next));
        }
        /// <summary>
        /// Formats an int with a .NET numeric format string: "#,##0" on 1234567 gives "1,234,567"
        /// with the culture's group separator.
        /// </summary>
        public static string FormatFloat(string sFormat, Int32 iInput)
        {
            return iInput.ToString(sFormat);
        }
        /// <summary>
        /// Builds "LAST, FIRST M"; an empty middle leaves a trailing space.
        /// </summary>
        public static string SetSortName(string sFirst, string sMiddle, string sLast)
        {
            string sReturn = "";
            sReturn = sLast + ", " + sFirst + " " + sMiddle;
            return sReturn;
        }

    }
}
