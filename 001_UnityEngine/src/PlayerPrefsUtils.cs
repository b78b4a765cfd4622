/*
 * Typed access to PlayerPrefs. When a key is missing, each getter writes a default (false, 0, 0.0
 * or empty) and returns it, so a read can create the key. Bools are stored as the ints 1/0, while
 * ints and floats are stored as strings and parsed back. The JSON helpers serialize objects
 * through Utils into string keys.
 */
using System;
using UnityEngine;

public static class PlayerPrefsUtils
{
    public static bool GetBool(string key)
    {
        if (PlayerPrefs.HasKey(key)) {
            // Any nonzero stored int reads as true.
            return PlayerPrefs.GetInt(key) != 0;
        }

        var defaultValue = false;
        PlayerPrefsUtils.SetBool(key, defaultValue);
        return defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static float GetFloat(string key)
    {
        if (PlayerPrefs.HasKey(key)) {
            var stringValue = PlayerPrefs.GetString(key);
            // Uses the current culture, matching SetFloat's ToString. It throws if the stored
            // string is not a number.
            return float.Parse(stringValue);
        }

        var defaultValue = 0.0f;
        PlayerPrefsUtils.SetFloat(key, defaultValue);
        return defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        // Formats with the current culture, so a value saved under a decimal-comma culture may not
        // parse under a decimal-point culture.
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static int GetInt(string key)
    {
        if (PlayerPrefs.HasKey(key)) {
            var stringValue = PlayerPrefs.GetString(key);
            return int.Parse(stringValue);
        }

        var defaultValue = 0;
        PlayerPrefsUtils.SetInt(key, defaultValue);
        return defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static string GetString(string key)
    {
        if (PlayerPrefs.HasKey(key)) {
            return PlayerPrefs.GetString(key);
        }
        var defaultValue = string.Empty;
        PlayerPrefsUtils.SetString(key, defaultValue);
        return defaultValue;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static T LoadJSON<T>(string key)
    {
        return PlayerPrefsUtils.LoadJSON<T>(key, default(T));
    }

    public static T LoadJSON<T>(string key, T defaultValue)
    {
        // A missing key is created here as an empty string, and the call then returns
        // defaultValue.
        var stringValue = PlayerPrefsUtils.GetString(key);
        if (string.IsNullOrEmpty(stringValue)) {
            return defaultValue;
        }

        try {
            return Utils.FromJson<T>(stringValue);
        } catch (Exception e) {
            Debug.LogError(e);
            // A parse failure is logged and returns default(T), not defaultValue.
            return default(T);
        }

    }

    public static void SaveJSON<T>(string key, T obj)
    {
        var stringValue = string.Empty;
        try {
            // A null object or a failed serialization stores an empty string, which LoadJSON reads
            // back as its default.
            if (obj != null) {
                stringValue = Utils.ToJson<T>(obj);
            } else {
                stringValue = string.Empty;
            }
        } catch (Exception e) {
            Debug.LogError(e);
            stringValue = string.Empty;
        }

        PlayerPrefsUtils.SetString(key, stringValue);
    }
}
