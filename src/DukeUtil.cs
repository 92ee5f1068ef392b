/*
 * Builds and persists a per-install identifier and caches string preferences. GetUniqueID returns
 * the stored ID; on first use it joins the system language with GetUniqueCode's value and saves
 * both through SecurityPlayerPrefs. GetString and SetString sit in front of SecurityPlayerPrefs
 * with an in-memory dictionary, so a key is read from storage at most once per run.
 */
using UnityEngine;
using System.Collections.Generic;

public class DukeUtil
{
    public const string KEY_UNIQUE_ID = "duke_unique_id";
    public const string KEY_UNIQUE_CODE = "duke_unique_id_code";

    private static string uniqueID = null;
    private static string unique_code_ = null;

    /// <summary>
    /// Keeps the first value returned for each key, including the default when nothing is stored. A
    /// later call with a different default gets the cached value, not the new default.
    /// </summary>
    private static Dictionary<string, string> cacheString = new Dictionary<string, string>();

    public static string GetUniqueID()
    {
        uniqueID = GetString(KEY_UNIQUE_ID, string.Empty);

        if (uniqueID.Length == 0)
        {
            // systemLanguage is an enum, so its name is prefixed, for example "Korean" followed by
            // the hex code.
            uniqueID = Application.systemLanguage + GetUniqueCode();
            SetString(KEY_UNIQUE_ID, uniqueID);
            // SetString does not save, so Save is called here to make the new ID survive a crash
            // or kill.
            SecurityPlayerPrefs.Save();
        }

        return uniqueID;
    }

    public static string GetUniqueCode()
    {
        unique_code_ = GetString(KEY_UNIQUE_CODE, string.Empty);

        if (unique_code_.Length == 0)
        {
            System.Random rand = new System.Random();

            // The epoch is set at 08:00 UTC, so the seconds count runs eight hours behind Unix
            // time.
            System.DateTime Time1970 = new System.DateTime(1970, 1, 1, 8,0,0, System.DateTimeKind.Utc);
            double time_based_second = (System.DateTime.UtcNow - Time1970).TotalSeconds;
            
            // Three hex parts joined with no separator: seconds since the epoch above, Time.time
            // in microseconds, and a random number below 1000. Convert.ToInt32 throws once the seconds
            // value passes int.MaxValue.
            unique_code_ = System.String.Format("{0:X}", System.Convert.ToInt32(time_based_second)) + System.String.Format("{0:X}", System.Convert.ToInt64(Time.time*1000000)) + System.String.Format("{0:X}", rand.Next(1000));

            SetString(KEY_UNIQUE_CODE, unique_code_);
            SecurityPlayerPrefs.Save();
        }

        return unique_code_;
    }

    public static string GetCountryCode()
    {
        string country = Application.systemLanguage.ToString();

        // Only three language names are mapped. Any other language, for example Japanese, falls
        // through to "GB".
        switch (country)
        {
            case "English":
                return "EN";
            case "Chinese":
                return "CN";
            case "Korean":
                return "KR";
        }

        return "GB";
    }

    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }

    public static string GetString(string key, string defaultValue)
    {
        if (cacheString.ContainsKey(key) == false)
        {
            cacheString[key] = SecurityPlayerPrefs.GetString(key, defaultValue);
        }

        return cacheString[key];
    }

    public static void SetString(string key, string value)
    {
        // Writes to storage first and then to the cache, so the next GetString returns this value
        // without reading storage.
        SecurityPlayerPrefs.SetString(key, value);
        cacheString[key] = value;
    }
}
