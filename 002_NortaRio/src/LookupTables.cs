/*
 * Holds four static string-to-int dictionaries shared program-wide; none is assigned here, so each
 * starts null until set elsewhere.
 */
using System.Collections.Generic;

internal class LookupTables
{
    internal static Dictionary<string, int> FirstTable;

    internal static Dictionary<string, int> SecondTable;

    internal static Dictionary<string, int> ThirdTable;

    internal static Dictionary<string, int> FourthTable;
}
