using System;
using UnityEngine;

namespace VALRABEX.Utils
{
    /// <summary>
    /// PlayerPrefs with defaults, for bools and dates too.
    /// </summary>
    public static class PlayerPrefsEx
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        /// <summary>
        /// Dates are kept as their binary value in a string, so the time of day survives.
        /// </summary>
        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;
            return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key)));
        }

        public static void SetDateTime(string key, DateTime value)
        {
            PlayerPrefs.SetString(key, value.ToBinary().ToString());
            PlayerPrefs.Save();
        }
    }
}
