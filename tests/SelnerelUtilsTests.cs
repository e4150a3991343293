/*
 * Pins down SelnerelUtils by example, one Fact per group: text and numbers, dates, holding
 * periods, taxpayer ids, zip and phone, routing numbers, names, array deletion, submission ids,
 * amounts and dialogs. Calls that show a message box or prompt run inside Dialogs.Answer, which
 * presses the named button and returns each dialog's text. A call made outside Answer must show no
 * dialog. Clock-based checks bracket the call between readings taken before and after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CalroNia;
using Xunit;

public class SelnerelUtilsTests
{
    [Fact]
    public void TextHelpers()
    {
        // Left and Right clamp to the string, so asking for 9 of 4 characters gives all 4, and
        // null gives "".
        Assert.Equal("AB", SelnerelUtils.Left("ABCD", 2));
        Assert.Equal("ABCD", SelnerelUtils.Left("ABCD", 9));
        Assert.Equal("", SelnerelUtils.Left(null, 2));
        Assert.Equal("CD", SelnerelUtils.Right("ABCD", 2));
        Assert.Equal("ABCD", SelnerelUtils.Right("ABCD", 9));
        // Mid counts from zero, unlike VB's Mid: start 1 of "ABCD" is B. A length past the end, or
        // no length at all, runs to the end.
        Assert.Equal("BC", SelnerelUtils.Mid("ABCD", 1, 2));
        Assert.Equal("CD", SelnerelUtils.Mid("ABCD", 2, 9));
        Assert.Equal("CD", SelnerelUtils.Mid("ABCD", 2));
        // Only digits survive, so the decimal point and the dash go too.
        Assert.Equal("1234", SelnerelUtils.NumOnly("a1-2 3.4"));
        Assert.Equal("", SelnerelUtils.NumOnly(null));
        Assert.Equal("A-B", SelnerelUtils.CharKeep("A-B!", "AB-"));
        // "Ab1&-" gives "A1&": the lowercase b is dropped rather than upper-cased, while the extra
        // character & is kept and - is not.
        Assert.Equal("A1&", SelnerelUtils.CharKeepAN("Ab1&-", "&"));
        // The dollar sign is ignored. 12.6 rounds up to 13 and 2.5 goes to 2, as rounding half to
        // even gives.
        Assert.Equal(13, SelnerelUtils.StringToInt("$12.6"));
        Assert.Equal(2, SelnerelUtils.StringToInt("2.5"));
        // Exponent form, letters and a dash inside the digits each give 0 rather than a partial
        // number.
        Assert.Equal(0, SelnerelUtils.StringToInt("1E5"));
        Assert.Equal(0, SelnerelUtils.StringToInt("abc"));
        Assert.Equal(0, SelnerelUtils.StringToInt("1-2"));
        Assert.Equal("42", SelnerelUtils.IntToStr(42));
        // The format comes first and the value second: "000" pads 7 to three digits.
        Assert.Equal("007", SelnerelUtils.FormatFloat("000", 7));
    }

    [Fact]
    public void Dates()
    {
        // The slashed two-digit year 20 becomes 2020, but the bare six digits 031521 become 1921.
        Assert.Equal("03-15-2020", SelnerelUtils.DateFormatDefault("03/15/20"));
        Assert.Equal("03-15-1921", SelnerelUtils.DateFormatDefault("031521"));
        Assert.Equal("03-15-2021", SelnerelUtils.DateFormatDefault("03152021"));
        // A form this helper does not recognise loses its slashes: "3/15" gives "315".
        Assert.Equal("315", SelnerelUtils.DateFormatDefault("3/15"));

        // DateFormat, by contrast, returns text it cannot read, such as VARIOUS or 3/15,
        // unchanged.
        Assert.Equal("VARIOUS", SelnerelUtils.DateFormat("VARIOUS", "MM-DD-YYYY"));
        Assert.Equal("03-15-21", SelnerelUtils.DateFormat("03152021", "MM-DD-YY"));
        Assert.Equal("03/15/2021", SelnerelUtils.DateFormat("03-15-2021", "MM/DD/YYYY"));
        Assert.Equal("03/15/21", SelnerelUtils.DateFormat("031521", "MM/DD/YY"));
        Assert.Equal("03-15-1945", SelnerelUtils.DateFormat("031545", "MM-DD-YYYY"));
        Assert.Equal("3/15", SelnerelUtils.DateFormat("3/15", "MM/DD/YYYY"));
        // six digits with other text after them: the century comes from the digits
        Assert.Equal("03-15-2021", SelnerelUtils.DateFormat("03-15-21.", "MM-DD-YYYY"));
        Assert.Equal("03/15/2021", SelnerelUtils.DateFormat("03/15/21.", "MM/DD/YYYY"));

        // The result is 1 when the first date is earlier, 2 when it is later and 0 when they are
        // equal.
        Assert.Equal(1, SelnerelUtils.DateCompare("04-01-2020", "03-15-2021"));
        Assert.Equal(2, SelnerelUtils.DateCompare("03-15-2021", "04-01-2020"));
        Assert.Equal(0, SelnerelUtils.DateCompare("03-15-2021", "03-15-2021"));

        // The tests fit the month count less one whenever the end day is not after the start day.
        // From 01-15 to 02-15 one month is counted, but day 15 is not after 15, so the result is
        // 0. From 11-20-2020 to 02-25-2021 it is 3. A date not in two-digit MM-DD form gives 0.
        Assert.Equal(2, SelnerelUtils.MonthsHeld("01-08-2020", "03-10-2020"));
        Assert.Equal(0, SelnerelUtils.MonthsHeld("01-15-2020", "02-15-2020"));
        Assert.Equal(3, SelnerelUtils.MonthsHeld("11-20-2020", "02-25-2021"));
        Assert.Equal(14, SelnerelUtils.MonthsHeld("01-10-2019", "03-15-2020"));
        Assert.Equal(0, SelnerelUtils.MonthsHeld("1-8-2020", "03-10-2020"));

        // DTOS drops the dashes into year-month-day order. UNDTOS takes the dashed year-first form
        // back to MM-DD-YYYY.
        Assert.Equal("20210315", SelnerelUtils.DTOS("03-15-2021"));
        Assert.Equal("03-15-2021", SelnerelUtils.UNDTOS("2021-03-15"));
        Assert.Equal("2021-03-15", SelnerelUtils.DTOSDash("03-15-2021"));
        Assert.Equal(new DateTime(2021, 3, 15), SelnerelUtils.StringToTDateTime("03152021"));
        // 12-31-2020 to 03-01-2021 spans 31 days of January, 28 of February and 1 into March, so
        // 60. The sign follows the order of the arguments, and an unpadded date gives 0.
        Assert.Equal(60, SelnerelUtils.Days("12-31-2020", "03-01-2021"));
        Assert.Equal(-60, SelnerelUtils.Days("03-01-2021", "12-31-2020"));
        Assert.Equal(0, SelnerelUtils.Days("3-1-2021", "12-31-2020"));

        // The stamp holds whole seconds, so the lower bound is taken a second early to allow for
        // the truncated fraction.
        DateTime before = DateTime.UtcNow.AddSeconds(-1);
        DateTime stamp = DateTime.ParseExact(SelnerelUtils.EFileTimeStamp(), "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        Assert.InRange(stamp, before, DateTime.UtcNow);
        Assert.Equal(DateTime.Now.ToString("MM-dd-yyyy"), SelnerelUtils.SystemDate());
        // JulianDay is the day of the year, counting January 1 as 1.
        Assert.Equal(DateTime.Now.DayOfYear, SelnerelUtils.JulianDay());
    }

    [Fact]
    public void HoldingPeriod()
    {
        // Long term needs a sale after the anniversary: 03-16-2021 qualifies, but the anniversary
        // 03-15-2021 itself does not.
        Assert.True(SelnerelUtils.LongTermGain("03-15-2020", "03-16-2021"));
        Assert.False(SelnerelUtils.LongTermGain("03-15-2020", "03-15-2021"));
        Assert.False(SelnerelUtils.LongTermGain("03-15-2020", "02-28-2021"));
        Assert.True(SelnerelUtils.LongTermGain("03-15-2020", "01-01-2022"));
        // An empty or unpadded acquisition date counts as long term rather than failing.
        Assert.True(SelnerelUtils.LongTermGain("", "03-15-2021"));
        Assert.True(SelnerelUtils.LongTermGain("3-15-2020", "03-15-2021"));

        // The five-year test follows the same rule: exactly five years (03-15-2020) is not enough,
        // and a null start counts as long term.
        Assert.True(SelnerelUtils.LongTermGain5YR("03-15-2015", "04-01-2020"));
        Assert.False(SelnerelUtils.LongTermGain5YR("03-15-2015", "03-15-2020"));
        Assert.True(SelnerelUtils.LongTermGain5YR("03-15-2014", "01-01-2020"));
        Assert.False(SelnerelUtils.LongTermGain5YR("03-15-2016", "12-31-2020"));
        Assert.True(SelnerelUtils.LongTermGain5YR(null, "03-15-2020"));
    }

    [Fact]
    public void TaxpayerIds()
    {
        Assert.True(SelnerelUtils.ValidSSN("123-45-6789"));
        // An all-zero serial or area is rejected. The text died passes in any case, as Died does
        // below.
        Assert.False(SelnerelUtils.ValidSSN("123-45-0000"));
        Assert.False(SelnerelUtils.ValidSSN("695-12-3456"));
        Assert.False(SelnerelUtils.ValidSSN("000-12-3456"));
        Assert.True(SelnerelUtils.ValidSSN("died"));
        Assert.False(SelnerelUtils.ValidSSN(""));
        Assert.False(SelnerelUtils.ValidSSN("12345"));

        // Dashes are optional. Group 65 is rejected where 78 and 91 pass.
        Assert.True(SelnerelUtils.ValidITIN("912-78-1234"));
        Assert.True(SelnerelUtils.ValidITIN("912911234"));
        Assert.False(SelnerelUtils.ValidITIN("912-65-1234"));
        Assert.False(SelnerelUtils.ValidITIN("1234"));

        Assert.True(SelnerelUtils.ValidSSN_ATIN_ITIN("912-95-1234"));
        Assert.True(SelnerelUtils.ValidSSN_ATIN_ITIN("912-93-1234"));
        Assert.True(SelnerelUtils.ValidSSN_ATIN_ITIN("123-45-6789"));
        Assert.False(SelnerelUtils.ValidSSN_ATIN_ITIN("695-12-3456"));
        Assert.True(SelnerelUtils.ValidSSN_ATIN_ITIN("Died"));
        Assert.False(SelnerelUtils.ValidSSN_ATIN_ITIN("123"));

        // The kind is coded as 2 for an ITIN, 1 for an ATIN and 0 for anything else, including
        // text too short to judge.
        Assert.Equal(2, SelnerelUtils.SSN_ATIN_ITIN("912-70-1234"));
        Assert.Equal(1, SelnerelUtils.SSN_ATIN_ITIN("912-93-1234"));
        Assert.Equal(0, SelnerelUtils.SSN_ATIN_ITIN("123-45-6789"));
        Assert.Equal(0, SelnerelUtils.SSN_ATIN_ITIN("912"));

        // Nine digits get dashes; other input comes back as is. FormatEIN drops the separators
        // even when too few digits remain: "1-2" gives "12".
        Assert.Equal("123-45-6789", SelnerelUtils.FormatSSN("123456789"));
        Assert.Equal("1234", SelnerelUtils.FormatSSN("1234"));
        Assert.Equal("12-3456789", SelnerelUtils.FormatEIN("12 3456789"));
        Assert.Equal("12", SelnerelUtils.FormatEIN("1-2"));
    }

    [Fact]
    public void TaxpayerIdNotes()
    {
        string sResult = null;
        // A valid ITIN or ATIN is formatted and shows a note naming its kind, while an ordinary
        // SSN is formatted silently.
        Assert.Equal(new[] { "Note: The Social Security number you just entered is an ITIN." },
            Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN_ATIN_ITIN("912781234"), "OK"));
        Assert.Equal("912-78-1234", sResult);
        Assert.Equal(new[] { "Note: The Social Security number you just entered is an ATIN." },
            Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN_ATIN_ITIN("912931234"), "OK"));
        Assert.Empty(Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN_ATIN_ITIN("123456789"), "OK"));
        Assert.Equal("123-45-6789", sResult);
        string sInvalid = "The Social Security number you just entered appears to be invalid. Please check your input.";
        // Invalid input shows the same message whether it is too short or has a rejected number,
        // and is returned unchanged as typed, 12-345.
        Assert.Equal(new[] { sInvalid }, Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN_ATIN_ITIN("695123456"), "OK"));
        Assert.Equal(new[] { sInvalid }, Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN_ATIN_ITIN("12-345"), "OK"));
        Assert.Equal("12-345", sResult);
        // This is called outside Answer, so it must show no dialog: input with no digits gives ""
        // silently, as an empty SSN does below.
        Assert.Equal("", SelnerelUtils.ValidateSSN_ATIN_ITIN("-"));

        Assert.Empty(Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN("123456789"), "OK"));
        Assert.Equal("123-45-6789", sResult);
        // ValidateSSN accepts only SSNs, so the ITIN that the combined check notes is invalid
        // here.
        Assert.Equal(new[] { sInvalid }, Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN("912781234"), "OK"));
        Assert.Equal(new[] { sInvalid }, Dialogs.Answer(() => sResult = SelnerelUtils.ValidateSSN("1234"), "OK"));
        Assert.Equal("", SelnerelUtils.ValidateSSN(""));
    }

    [Fact]
    public void ZipPhoneAndElfCharacters()
    {
        // Nine digits become ZIP+4 and ten phone digits get the area code in brackets. A number
        // with any other digit count is left exactly as typed.
        Assert.Equal("12345-6789", SelnerelUtils.FormatZip("123456789"));
        Assert.Equal("12345", SelnerelUtils.FormatZip("12345"));
        Assert.Equal("(555) 123-4567", SelnerelUtils.FormatPhone("5551234567"));
        Assert.Equal("555-1234", SelnerelUtils.FormatPhone("555-1234"));
        Assert.Equal("555-123456", SelnerelUtils.FormatPhone("555-123456"));

        string sResult = null;
        // A space between the five and four digits is turned into a dash without any message.
        Assert.Empty(Dialogs.Answer(() => sResult = SelnerelUtils.ValidateZip("12345 6789"), "OK"));
        Assert.Equal("12345-6789", sResult);
        Assert.Empty(Dialogs.Answer(() => sResult = SelnerelUtils.ValidateZip("12345"), "OK"));
        Assert.Equal("12345", sResult);
        Assert.Equal(new[] { "The Zip Code you just entered appears to be invalid. Please check your input." },
            Dialogs.Answer(() => sResult = SelnerelUtils.ValidateZip("1234-"), "OK"));
        Assert.Equal("1234-", sResult);
        Assert.Equal("", SelnerelUtils.ValidateZip(""));

        // Letters of either case, digits, spaces and the listed extras pass silently. The rest are
        // removed and named in the message in the order found, #!, leaving ABC.
        Assert.Empty(Dialogs.Answer(() => sResult = SelnerelUtils.ValidateCharCheckAN("Ab-1 c", "-"), "OK"));
        Assert.Equal("Ab-1 c", sResult);
        Assert.Equal(new[] { "The data entered contains invalid characters that will cause ELF to reject. The following characters were removed \"#!\"" },
            Dialogs.Answer(() => sResult = SelnerelUtils.ValidateCharCheckAN("A#B!C", ""), "OK"));
        Assert.Equal("ABC", sResult);
    }

    [Fact]
    public void RoutingNumber()
    {
        Assert.True(SelnerelUtils.ValidRTN("011000015"));
        Assert.True(SelnerelUtils.ValidRTN("021000021"));
        Assert.True(SelnerelUtils.ValidRTN("322271627"));
        Assert.False(SelnerelUtils.ValidRTN("011000016"));
        Assert.False(SelnerelUtils.ValidRTN("021000020"));
        Assert.False(SelnerelUtils.ValidRTN("01100001"));
        Assert.False(SelnerelUtils.ValidRTN("011-000015"));
        Assert.False(SelnerelUtils.ValidRTN("131000015"));
    }

    [Fact]
    public void Names()
    {
        // The leading "the", the apostrophe and spaces are skipped and the first four letters are
        // upper-cased: O'Neil gives ONEI.
        Assert.Equal("ONEI", SelnerelUtils.NameControl("the O'Neil & Co"));
        Assert.Equal("", SelnerelUtils.NameControl(null));
        // NameControlKeepThe counts The as part of the name, and NameControlKeep also keeps the
        // listed characters among the four: O-NE.
        Assert.Equal("THES", SelnerelUtils.NameControlKeepThe("The Smith"));
        Assert.Equal("O-NE", SelnerelUtils.NameControlKeep("The O-Neil", "-"));

        string sFirst = null, sMiddle = null, sLast = null, sSuffix = null;
        // Words map in order to first, middle, last and suffix. Two words skip middle and suffix,
        // and a single word leaves all four empty.
        SelnerelUtils.SplitName("JOHN Q SMITH JR", ref sFirst, ref sMiddle, ref sLast, ref sSuffix);
        Assert.Equal(new[] { "JOHN", "Q", "SMITH", "JR" }, new[] { sFirst, sMiddle, sLast, sSuffix });
        SelnerelUtils.SplitName("JOHN SMITH", ref sFirst, ref sMiddle, ref sLast, ref sSuffix);
        Assert.Equal(new[] { "JOHN", "", "SMITH", "" }, new[] { sFirst, sMiddle, sLast, sSuffix });
        SelnerelUtils.SplitName("CHER", ref sFirst, ref sMiddle, ref sLast, ref sSuffix);
        Assert.Equal(new[] { "", "", "", "" }, new[] { sFirst, sMiddle, sLast, sSuffix });

        // < separates the first name and middle initial from the last name. One word, a joint name
        // with & or empty input gives "".
        Assert.Equal("JOHN<SMITH", SelnerelUtils.ELFName("John Smith"));
        Assert.Equal("JOHN Q<SMITH", SelnerelUtils.ELFName("John Q Smith"));
        Assert.Equal("", SelnerelUtils.ELFName("Cher"));
        Assert.Equal("", SelnerelUtils.ELFName("John & Mary Smith"));
        Assert.Equal("", SelnerelUtils.ELFName(""));
        // Punctuation is dropped and everything is upper-cased: q. becomes Q, O'Neil becomes ONEIL
        // and Jr. becomes JR. The suffix follows a second <.
        Assert.Equal("JOHN Q<ONEIL<JR", SelnerelUtils.ELFName("John", "q.", "O'Neil", "Jr."));
        Assert.Equal("JOHN<SMITH", SelnerelUtils.ELFName("John", "", "Smith", ""));

        // Any non-empty date of death, even x, adds DECD after the suffix, or after the last name
        // when there is none.
        Assert.Equal("JOHN<SMITH<JR DECD", SelnerelUtils.ELFNameD("John", "", "Smith", "Jr", "01-01-2020"));
        Assert.Equal("JOHN<SMITH<DECD", SelnerelUtils.ELFNameD("John", "", "Smith", "", "x"));
        Assert.Equal("JOHN<SMITH<JR", SelnerelUtils.ELFNameD("John", "", "Smith", "Jr", ""));
        // A second person with another last name follows & in full, first name first, with their
        // own DECD last.
        Assert.Equal("JOHN Q<SMITH<DECD & MARY JONES", SelnerelUtils.ELFNameD("John", "Q", "Smith", "", "x", "Mary", "", "Jones", "", ""));
        Assert.Equal("JOHN<SMITH<JR & MARY A JONES DECD", SelnerelUtils.ELFNameD("John", "", "Smith", "Jr", "", "Mary", "A", "Jones", "", "x"));
        // When both last names match, the first names are joined by & (each with its DECD), then
        // the shared last name and the first person's suffix follow.
        Assert.Equal("JOHN DECD & MARY A DECD<SMITH<JR", SelnerelUtils.ELFNameD("John", "", "Smith", "Jr", "x", "Mary", "A", "Smith", "", "x"));

        // The sort name puts the last name first, then a comma and the first name and middle
        // initial.
        Assert.Equal("Smith, John Q", SelnerelUtils.SetSortName("John", "Q", "Smith"));
    }

    [Fact]
    public void ArrayRowsAndItems()
    {
        // rows 1, 2, 3, 4 less row 0, with rows 0 to 3 in use: the last row read is cleared
        int[,] aInt = { { 1 }, { 2 }, { 3 }, { 4 } };
        SelnerelUtils.DeleteIntArrayRow(ref aInt, 0, 3, 1);
        Assert.Equal(new[,] { { 2 }, { 3 }, { 4 }, { 0 } }, aInt);
        float[,] aFloat = { { 1, 1 }, { 2, 2 }, { 3, 3 }, { 4, 4 } };
        // The arguments are the row to drop, the last row in use and the column count. Row 1 of
        // four two-column rows goes, rows 2 and 3 move up, and row 3 is reset.
        SelnerelUtils.DeleteFloatArrayRow(ref aFloat, 1, 3, 2);
        Assert.Equal(new float[,] { { 1, 1 }, { 3, 3 }, { 4, 4 }, { 0, 0 } }, aFloat);
        double[,] aDouble = { { 1 }, { 2 }, { 3 }, { 4 } };
        SelnerelUtils.DeleteDoubleArrayRow(ref aDouble, 0, 3, 1);
        Assert.Equal(new double[,] { { 2 }, { 3 }, { 4 }, { 0 } }, aDouble);
        string[,] aString = { { "a" }, { "b" }, { "c" }, { "d" } };
        SelnerelUtils.DeleteStringArrayRow(ref aString, 0, 3, 1);
        Assert.Equal(new[,] { { "b" }, { "c" }, { "d" }, { "" } }, aString);
        bool[,] aBool = { { false }, { true }, { false }, { true } };
        SelnerelUtils.DeleteBoolArrayRow(ref aBool, 0, 3, 1);
        // Cleared rows take the type's empty value: false here, and "" rather than null for
        // strings.
        Assert.Equal(new[,] { { true }, { false }, { true }, { false } }, aBool);

        int[] aIntItems = { 1, 2, 3, 4, 5 };
        // Item 1 is removed, items up to index 3 shift down and index 3 is zeroed. Index 4, past
        // the range, keeps its 5.
        SelnerelUtils.DeleteArrayItem(aIntItems, 1, 3);
        Assert.Equal(new[] { 1, 3, 4, 0, 5 }, aIntItems);
        bool[] aBoolItems = { true, false, true };
        SelnerelUtils.DeleteArrayItem(aBoolItems, 0, 2);
        Assert.Equal(new[] { false, true, false }, aBoolItems);
        string[] aStringItems = { "a", "b", "c" };
        SelnerelUtils.DeleteArrayItem(aStringItems, 0, 2);
        Assert.Equal(new[] { "b", "c", "" }, aStringItems);
        double[] aDoubleItems = { 1, 2, 3 };
        SelnerelUtils.DeleteArrayItem(aDoubleItems, 2, 2);
        Assert.Equal(new double[] { 1, 2, 0 }, aDoubleItems);
        float[] aFloatItems = { 1, 2, 3 };
        SelnerelUtils.DeleteArrayItem(aFloatItems, 0, 2);
        Assert.Equal(new float[] { 2, 3, 0 }, aFloatItems);
    }

    [Fact]
    public void SubmissionId()
    {
        DateTime before = DateTime.Now.AddSeconds(-1);
        string sSubID = SelnerelUtils.GetNewSubID("12345", "2021");
        DateTime after = DateTime.Now;

        // EFIN padded to 6, year, day of year, hour as a letter, minutes, seconds, hundredths
        Assert.Equal(20, sSubID.Length);
        Assert.Equal("12345 ", sSubID.Substring(0, 6));
        // The hour is stored as one letter counted from a, so sSubID[13] minus 'a' gives back the
        // hour.
        int iHour = sSubID[13] - 'a';
        // The date is rebuilt from January 1 of the stored year plus the day of the year less one,
        // then the hour, minutes and seconds. The hundredths are left out, so the bound before was
        // taken a second early.
        DateTime read = new DateTime(int.Parse(sSubID.Substring(6, 4)), 1, 1).AddDays(int.Parse(sSubID.Substring(10, 3)) - 1)
            .AddHours(iHour).AddMinutes(int.Parse(sSubID.Substring(14, 2))).AddSeconds(int.Parse(sSubID.Substring(16, 2)));
        Assert.InRange(read, before, after);
        Assert.InRange(int.Parse(sSubID.Substring(18, 2)), 0, 99);

        // 00 gives a and 14 gives o, fourteen letters on. An hour past 23 gives "".
        Assert.Equal("a", SelnerelUtils.ConvertHourToAlpha("00"));
        Assert.Equal("o", SelnerelUtils.ConvertHourToAlpha("14"));
        Assert.Equal("x", SelnerelUtils.ConvertHourToAlpha("23"));
        Assert.Equal("", SelnerelUtils.ConvertHourToAlpha("24"));
    }

    [Fact]
    public void Amounts()
    {
        int iTP = 0, iSP = 0;
        // With 2 the amount is split, and the first ref gets the half rounded down (100) while the
        // second gets the rest (101). With 1 all 201 stays with the first.
        SelnerelUtils.SplitTS(2, 201, ref iTP, ref iSP);
        Assert.Equal(new[] { 100, 101 }, new[] { iTP, iSP });
        SelnerelUtils.SplitTS(1, 201, ref iTP, ref iSP);
        Assert.Equal(new[] { 201, 0 }, new[] { iTP, iSP });

        Assert.Equal(1.5f, SelnerelUtils.SafeDivision(3f, 2f));
        // Division by zero gives 0 instead of infinity, and the string overload reads "3" as a
        // number.
        Assert.Equal(0f, SelnerelUtils.SafeDivision(3f, 0f));
        Assert.Equal(1.5f, SelnerelUtils.SafeDivision("3", 2, 2));
    }

    [Fact]
    public void MessageBoxes()
    {
        // For a message box Answer reports the message text, not the title.
        Assert.Equal(new[] { "Saved." }, Dialogs.Answer(() => SelnerelUtils.ShowMessage("Saved."), "OK"));
        Assert.Equal(new[] { "Careful." }, Dialogs.Answer(() => SelnerelUtils.ShowCaution("Careful."), "OK"));
        Assert.Equal(new[] { "Stopped." }, Dialogs.Answer(() => SelnerelUtils.ShowStop("Stopped."), "OK"));

        bool bAnswer = false;
        Assert.Equal(new[] { "Would you like to apply the patch now?" },
            Dialogs.Answer(() => bAnswer = SelnerelUtils.YesNo("Would you like to apply the patch now?"), "Yes"));
        // YesNo gives true for the Yes button and false for No.
        Assert.True(bAnswer);
        Dialogs.Answer(() => bAnswer = SelnerelUtils.YesNo("Would you like to apply the patch now?"), "No");
        Assert.False(bAnswer);
    }

    [Fact]
    public void Prompts()
    {
        int iResult = 0;
        // The typed 42.4 is read as 42. A prompt has no message-box text, so Answer reports its
        // title, Count.
        Assert.Equal(new[] { "Count" }, Dialogs.Answer(() => iResult = SelnerelUtils.GetInt("How many?", "Count"), "Ok", "42.4"));
        Assert.Equal(42, iResult);

        string sResult = null;
        Dialogs.Answer(() => sResult = SelnerelUtils.GetString("Name?", "Name"), "Ok", "Smith");
        Assert.Equal("Smith", sResult);
        // With nothing typed the default Jones comes back, and the date range below keeps its ref
        // values.
        Dialogs.Answer(() => sResult = SelnerelUtils.GetString("Name?", "Name", "Jones"), "Ok");
        Assert.Equal("Jones", sResult);
        Dialogs.Answer(() => sResult = SelnerelUtils.GetPassword("Password?", "Password"), "Ok", "secret");
        Assert.Equal("secret", sResult);

        string sFrom = "01-01-2020", sTo = "12-31-2020";
        Dialogs.Answer(() => SelnerelUtils.GetDateRange("Range", "Dates", ref sFrom, ref sTo), "Ok");
        Assert.Equal(new[] { "01-01-2020", "12-31-2020" }, new[] { sFrom, sTo });
        // Text boxes are filled in order, so the first text becomes the start of the range and the
        // second its end.
        Dialogs.Answer(() => SelnerelUtils.GetDateRange("Range", "Dates", ref sFrom, ref sTo), "Ok", "02-01-2021", "03-01-2021");
        Assert.Equal(new[] { "02-01-2021", "03-01-2021" }, new[] { sFrom, sTo });
    }
}
