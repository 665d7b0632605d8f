// Stand-in for the ArrayPrefs2 script (PlayerPrefsX): int arrays and bools kept in PlayerPrefs under the plain
// key, so PlayerPrefs.HasKey sees them. An int array is a string of comma-separated decimals ("" when empty);
// a bool is the int 1 or 0.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
    private const char Separator = ',';

    public static bool SetIntArray(string key, int[] value)
    {
        string[] parts = new string[value.Length];
        for (int i = 0; i < value.Length; i++)
        {
            parts[i] = value[i].ToString(CultureInfo.InvariantCulture);
        }
        // ArrayPrefs2 stores arrays Base64-encoded; this plain decimal form cannot read its saves.
        PlayerPrefs.SetString(key, string.Join(Separator, parts));
        return true;
    }

    // An empty array when the key is missing, empty or not an int array.
    public static int[] GetIntArray(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        if (string.IsNullOrEmpty(stored))
        {
            return new int[0];
        }
        string[] parts = stored.Split(Separator);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]))
            {
                Debug.Log("PlayerPrefsX: '" + key + "' does not hold an int array.");
                return new int[0];
            }
        }
        return result;
    }

    public static bool SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        return true;
    }

    // False when the key is missing.
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key) == 1;
    }
}
