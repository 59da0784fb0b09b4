/*
 * Builds I2 Localization term keys from numbers by zero-padding them into fixed path formats, and
 * resolves those keys to text in the current language through ScriptLocalization.Get. Each Term
 * method returns only the key, and the matching getter passes that key to Get.
 */
using System.Globalization;
using I2.Loc;

/// <summary>
/// Various utility functions for working with localizations and languages
/// </summary>
public static class LocalizationUtility
{
    /// <summary>
    /// Converts an integer to its ordinal equivalent: 1 => 1st, 23 => 23rd, …
    /// </summary>
    public static string GetOrdinal(int number)
    {
        // {0:00} pads to at least two digits: 1 gives "Ordinal01", 23 gives "Ordinal23", 105 gives
        // "Ordinal105", so each number needs its own term.
        string term = string.Format("Misc/Ordinal/Ordinal{0:00}", number);
        return ScriptLocalization.Get(term);
    }

    public static string GetMissionNameTerm(int missionID)
    {
        // {0:000} pads to three digits: mission 7 gives "Name007" and 42 gives "Name042"; a
        // negative ID keeps its sign, so -3 gives "Name-003".
        string termName = string.Format("Missions/MissionNames/Name{0:000}", missionID);
        return termName;
    }

    public static string GetMissionName(int missionID)
    {
        string missionName;
        string termName = GetMissionNameTerm(missionID);
        missionName = ScriptLocalization.Get(termName);

        return missionName;
    }

    public static string GetMissionDescShortTerm(int missionID)
    {
        string termName = string.Format("Missions/Descriptions/DescShort{0:000}", missionID);
        return termName;
    }

    public static string GetMissionDescShort(int missionID)
    {
        string missionDescShort;
        string termName = GetMissionDescShortTerm(missionID);
        missionDescShort = ScriptLocalization.Get(termName);

        return missionDescShort;
    }

    public static string GetMissionDescLongTerm(int missionID)
    {
        string termName = string.Format("Missions/Descriptions/DescLong{0:000}", missionID);
        return termName;
    }

    public static string GetMissionDescLong(int missionID)
    {
        string missionDescLong;
        string termName = GetMissionDescLongTerm(missionID);
        missionDescLong = ScriptLocalization.Get(termName);

        return missionDescLong;
    }

    public static CultureInfo CurrentCultureInfo
    {
        get
        {
            // Built from the I2 language code on every read; GetCultureInfo throws
            // CultureNotFoundException if the code is not a culture .NET recognises.
            return CultureInfo.GetCultureInfo(LocalizationManager.CurrentLanguageCode);
        }
    }
}
