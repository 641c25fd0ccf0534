// Stand-in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): the
// values are kept as they are, with no obscuring, and ObscuredPrefs stores them in PlayerPrefs
// under the same keys. Called members only.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt i) { return new ObscuredInt(i.value + 1); }
        public static ObscuredInt operator --(ObscuredInt i) { return new ObscuredInt(i.value - 1); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    public struct ObscuredBool
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }
        public override string ToString() { return value.ToString(); }
    }

    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
        public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
        public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
        public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
        /// <summary>
        /// The double is stored as invariant round-trip ("R") text, so it reads back exactly in any
        /// locale. Anti-Cheat Toolkit instead keeps ObscuredPrefs entries encrypted.
        /// </summary>
        public static void SetDouble(string key, double value) { PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static double GetDouble(string key, double defaultValue)
        {
            return double.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
