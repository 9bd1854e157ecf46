/*
 * Typed accessors read one key from a Boomlagoon JSON object and hand back a caller-supplied
 * default, or null for objects and arrays, when the key is missing or has the wrong kind. Each
 * lookup runs inside a try/catch that logs the exception with Debug.LogException, so a bad field
 * never aborts the caller's parse. Subclasses call these helpers field by field.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// This class can be used as a base class for welding of Unity and JSON classes.
/// </summary>
[Serializable]
public class ImportData
{
    public string GetString(JSONObject jObject, string key, string defaultValue)
    {
        try
        {
            JSONValue value = jObject.GetValue(key);

            // An absent key or a value of another kind, such as a number or bool, yields the
            // default, so a caller can pass null to detect absence.
            if (value == null || value.Type != JSONValueType.String)
                return defaultValue;

            return value.Str;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return defaultValue;
        }
    }

    public int GetInt(JSONObject jObject, string key, int defaultValue)
    {
        try
        {
            JSONValue value = jObject.GetValue(key);

            if (value == null || value.Type != JSONValueType.Number)
                return defaultValue;

            // The JSON number is a double, and the cast truncates toward zero, so 2.9 becomes 2
            // and -2.9 becomes -2.
            return (int)value.Number;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return defaultValue;
        }
    }

    public float GetFloat(JSONObject jObject, string key, float defaultValue)
    {
        try
        {
            JSONValue value = jObject.GetValue(key);

            if (value == null || value.Type != JSONValueType.Number)
                return defaultValue;

            return (float)value.Number;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return defaultValue;
        }
    }


    public JSONObject GetObject(JSONObject jObject, string key)
    {
        try
        {
            return jObject.GetObject(key);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }

    public JSONArray GetArray(JSONObject jObject, string key)
    {
        try
        {
            return jObject.GetArray(key);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }
}
