/*
 * Extension helpers for reading decoded server replies. Typed Hashtable lookups return a default
 * when a key is missing. The builders turn Json.NET JObject and JArray values into CDataObject
 * subclasses by creating each with new T() and calling Init. The Hashtable versions read a reply's
 * top level, defaulting to the "data" key. The JObject versions read nested fields, so an Init can
 * use them for its own children. Debug printing, SHA-256 and Base64 string helpers complete the
 * set.
 */
using System.Text;
using System.Collections;

using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System;

public static class CBackendUtils
{
    /// <summary>
    /// Returns null both when the key is missing and when the value is not a string.
    /// </summary>
    public static string GetString(this Hashtable ht, string name)
    {
        if (ht.ContainsKey(name))
        {
            return ht[name] as string;
        }
        return null;
    }

    /// <summary>
    /// Unboxing requires the stored value to be a boxed int exactly; any other boxed type, such as
    /// a long, throws InvalidCastException.
    /// </summary>
    public static int GetInt(this Hashtable ht, string name)
    {
        if (ht.ContainsKey(name))
        {
            return (int)ht[name];
        }
        return 0;
    }

    /// <summary>
    /// Same rule for long. The reply's "status" is read here, so it has to be decoded as Int64.
    /// </summary>
    public static long GetLong(this Hashtable ht, string name)
    {
        if (ht.ContainsKey(name))
        {
            return (long)ht[name];
        }
        return 0;
    }

    /// <summary>
    /// A missing key returns null without logging. A present key whose value is not a JObject logs
    /// an error and also returns null.
    /// </summary>
    public static T GetObject<T>(this Hashtable ht, string name = "data") where T : CDataObject, new()
    {
        if (ht.ContainsKey(name))
        {
            var JSON = ht[name] as JObject;
            if (JSON != null)
            {
                var obj = new T();
                obj.Init(JSON);               
                return obj;
            }
            else
            { 
                Debug.LogError("GetObject, invalid data!");
            }
        }
        return null;
    }

    /// <summary>
    /// Never returns null: a missing key or a non-array value gives an empty list. Elements that
    /// are not objects are logged and skipped, so the list can be shorter than the array.
    /// </summary>
    public static List<T> GetList<T>(this Hashtable ht, string name = "data") where T : CDataObject, new()
    {
        var result = new List<T>();
        if (ht.ContainsKey(name))
        {
            var jArray = ht[name] as JArray;
            if (jArray != null)
            {
                foreach (var element in jArray)
                {
                    var jObject = element as JObject;
                    if (jObject != null)
                    {
                        var obj = new T();
                        obj.Init(jObject);
                        result.Add(obj);                        
                    }
                    else
                    { 
                        Debug.LogError("GetList, invalid data!");
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// A JSON null value counts as a valid absent child and returns null without logging. Any other
    /// non-object value logs an error.
    /// </summary>
    public static T GetObject<T>(this JObject jObject, string key) where T : CDataObject, new()
    {
        JToken token;
        if (jObject.TryGetValue(key, out token))
        {
            var jsonTokenObject = token as JObject;
            if (jsonTokenObject != null)
            {
                var t = new T();
                t.Init(jsonTokenObject);
                return t; 
            }
            else
            {
                var jsonTokenValue = token as JValue;
                if (jsonTokenValue != null && jsonTokenValue.Type == JTokenType.Null)
                {
                    return null;
                }
                else 
                {
                    Debug.LogError("GetObject, invalid data!"); 
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Nested counterpart of the Hashtable GetList, with the same empty-list and
    /// skip-on-bad-element rules.
    /// </summary>
    public static List<T> GetList<T>(this JObject jObject, string key) where T : CDataObject, new()
    {
        var result = new List<T>();
        JToken token;
        if (jObject.TryGetValue(key, out token))
        {
            var jsonTokenArray = token as JArray;
            if (jsonTokenArray != null)
            {
                foreach (var element in jsonTokenArray)
                {
                    var jsonTokenObject = element as JObject;
                    if (jsonTokenObject != null)
                    {
                        var t = new T();
                        t.Init(jsonTokenObject);
                        result.Add(t);
                    }
                    else
                    {
                        Debug.LogError("GetList, invalid data!");
                    }
                }
            }
        }
        return result;
    }

    public static void PrintKeysAndValues(this Hashtable myHT)
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(string.Format("\t-KEY-\t-VALUE-"));
        foreach (DictionaryEntry de in myHT)
        {
            // Printing each value's runtime type shows which numeric type the decoder produced,
            // which matters for the GetInt and GetLong casts.
            builder.AppendLine(string.Format("\t{0}:\t{1}\t({2})", de.Key, de.Value, de.Value.GetType()));
        }
        Debug.Log(builder.ToString());
    }

    /// <summary>
    /// The UTF-8 bytes are hashed with SHA-256 and each byte is written as two uppercase hex
    /// digits, so the result is always 64 characters; for example, byte 0x0A becomes "0A".
    /// </summary>
    public static string GetSHA256Hash(this string password)
    {
        SHA256Managed hashString = new SHA256Managed();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(password);
        byte[] hashBytes = hashString.ComputeHash(bytes);
        StringBuilder hashResult = new StringBuilder();
        for (int x = 0; x < hashBytes.Length; x++)
        {
            hashResult.AppendFormat("{0:X2}", hashBytes[x]);
        }
        return hashResult.ToString();
    }

    /// <summary>
    /// Unlike the other helpers this is not an extension method, so it is called as
    /// CBackendUtils.GetBase64String(text).
    /// </summary>
    public static string GetBase64String(string input)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(input);
        return Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// Produces one line per object, using each object's own ToString.
    /// </summary>
    public static string DataobjectsToString<T>(this List<T> list) where T : CDataObject
    {
        StringBuilder builder = new StringBuilder();
        foreach (T obj in list)
        {
            builder.AppendLine(obj.ToString());
        }
        return builder.ToString();
    }
}
