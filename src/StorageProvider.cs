using UnityEngine;


/// <summary>
/// Keeps every value as a PlayerPrefs string. Ints are written as decimal text and bools as "0" or
/// "1", and a missing or empty value returns the caller's default.
/// </summary>
public class StorageProvider {
    
    public static void SetProvider(bool saveSoomla, bool loadSoomla) { }

    public static bool GetBool(string id, bool defaultValue=false) {
        // Mapping the default to 0 or 1 makes a missing key return defaultValue. Any stored number
        // other than 1 reads as false, so "2" gives false.
        return GetInt(id, !defaultValue ? 0 : 1) == 1;
    }
    public static void SetBool(string id, bool value) {
        string val = !value ? "0" : "1";
        SetValue(id, val);
    }

    public static int GetInt(string id, int defaultValue=0) {
        string str = GetValue(id);
        // Text that is not an integer throws FormatException, and a number outside the int range
        // throws OverflowException.
        return str != null && str != string.Empty ? int.Parse(str) : defaultValue;
    }

    public static int LoadKey(string id) {
        return GetInt(id);
    }

    public static void SaveKey (string id, int data) {
        SetValue(id, data.ToString());
    }

    public static void SetInt(string id, int value) {
        PlayerPrefs.SetString(id, value.ToString());
    }

    public static void SetValue(string id, string value) {
        PlayerPrefs.SetString (id, value);
    }

    static string SanitiseKey(string id) {
        // Returns the text before the last underscore, so "KG_game_index" becomes "KG_game"; an id
        // with no underscore is returned unchanged.
        int underscorePos = id.LastIndexOf("_");
        if (underscorePos == -1) {
            return id;
        }
        return id.Substring(0, underscorePos);
    }

    public static string GetValue(string id) {
        return PlayerPrefs.GetString(id);
    }
}
