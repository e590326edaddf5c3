using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// PlayerPrefs with objects stored as JSON.
/// </summary>
public static class PlayerPrefsEx
{
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// The object saved under key, or null when there is none.
    /// </summary>
    public static T GetObject<T>(string key) where T : class
    {
        string json = GetString(key);
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        return JsonConvert.DeserializeObject<T>(json);
    }

    public static void SetObject<T>(string key, T obj) where T : class
    {
        SetString(key, JsonConvert.SerializeObject(obj));
    }
}
