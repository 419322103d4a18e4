// Replacement for the anti-cheat ObscuredPrefs: keeps values in PlayerPrefs, without encryption.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Each call passes straight through to PlayerPrefs, and a long whose key is missing reads as
    /// zero.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        // Longs are stored as invariant-culture strings.
        public static long GetLong(string key)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return 0L;
            }
            return long.Parse(PlayerPrefs.GetString(key, "0"), CultureInfo.InvariantCulture);
        }

        public static void SetLong(string key, long value)
        {
            PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
