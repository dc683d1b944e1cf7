/*
 * Wraps LitJson parsing and keyed reads so that missing data gives a default value instead of an
 * exception. getJson turns text into a JsonData tree. The option* readers then pull single fields
 * from an object and return 0 or null when the object is null or empty, lacks the key, or holds a
 * null value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class JHJsonUtils
{
    /// <summary>
    /// Replaces NUL characters with spaces before parsing; if parsing still fails, it logs the text
    /// and returns null.
    /// </summary>
    public static JsonData getJson (string str)
    {
        try {
            str = str.Replace ('\0', ' ');
            JsonData jd = JsonMapper.ToObject (str);
            return jd;
        } catch {
			            Debug.Log ("json異常：" + str);
			            return null;
			        }
       
    }

    public static JsonData optionJson (JsonData sjd, string key)
    {
        if (sjd == null || sjd.GetJsonType () == JsonType.None) {
            return null;
        }
        
        IDictionary dict = sjd;
        if (dict == null || dict.Count < 1 || !dict.Contains (key)) {
            return null;
        }
        return sjd [key];
    }

    /// <summary>
    /// Only absence is defaulted: a value that is present but not an integer string still makes
    /// int.Parse throw.
    /// </summary>
    public static int optionInt (JsonData sjd, string key)
    {
        if (sjd == null || sjd.Count < 1) {
            return 0;
        }

        IDictionary dict = sjd;
        if (dict == null || !dict.Contains (key)) {
            return 0;
        }

        if (dict [key] == null) {
            return 0;
        }

        return int.Parse (sjd [key].ToString ());

    }

    public static float optionFloat (JsonData sjd, string key)
    {
        if (sjd == null || sjd.Count < 1) {
            return 0;
        }
        
        IDictionary dict = sjd;
        if (dict == null || !dict.Contains (key)) {
            return 0;
        }
        
        if (dict [key] == null) {
            return 0;
        }
        
        // The invariant culture keeps "1.5" parsing the same under any device locale.
        return float.Parse (sjd [key].ToString (), System.Globalization.CultureInfo.InvariantCulture);
        
    }

    public static string optionString (JsonData sjd, string key)
    {
        if (sjd == null || sjd.Count < 1) {
            return null;
        }
        
        IDictionary dict = sjd;
        if (dict == null || !dict.Contains (key)) {
            return null;
        }
        
        if (sjd [key] == null) {
            return null;
        }
        
        return sjd [key].ToString ();
        
    }
}
