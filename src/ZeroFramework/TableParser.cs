/*
 * Loads a JSON table from Resources and builds one T for each array element by reflection. Each
 * value is converted to its field's type by Convert, which recurses into arrays, lists and
 * dictionaries and reads every number through Number.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

namespace ZeroFramework
{
    /// <summary>
    /// Reads Config/&lt;name&gt; (a JSON array of rows) and fills each row's public fields by name;
    /// null or missing values keep the field's default.
    /// </summary>
    public static class TableParser
    {
        public static T[] Parse<T>(string tableName) where T : ITableModel
        {
            TextAsset asset = Resources.Load<TextAsset>("Config/" + tableName);
            if (asset == null)
            {
                // A missing table is logged and gives no rows, so callers see an empty table
                // rather than an exception.
                Logger.LogError("配置表不存在:" + tableName);
                return new T[0];
            }
            JsonData rows = JsonMapper.ToObject(asset.text);
            // Only public instance fields are filled; properties and private fields keep their
            // defaults.
            FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
            T[] result = new T[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                // T needs a parameterless constructor.
                T row = (T)Activator.CreateInstance(typeof(T));
                JsonData data = rows[i];
                foreach (FieldInfo field in fields)
                {
                    if (data.ContainsKey(field.Name) && data[field.Name] != null)
                    {
                        field.SetValue(row, Convert(data[field.Name], field.FieldType));
                    }
                }
                result[i] = row;
            }
            return result;
        }

        static object Convert(JsonData v, Type t)
        {
            if (t == typeof(string))
                return (string)v;
            // Numbers pass through double and are truncated, so 2.7 in the table gives 2.
            if (t == typeof(int))
                return (int)Number(v);
            if (t == typeof(float))
                return (float)Number(v);
            // Enums are read as their int value: 2 becomes WeaponMoldType.BluePrint.
            if (t.IsEnum)
                return Enum.ToObject(t, (int)Number(v));
            // Array elements are converted one by one with the element type, so nested arrays
            // work.
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array arr = Array.CreateInstance(et, v.Count);
                for (int i = 0; i < v.Count; i++)
                    arr.SetValue(Convert(v[i], et), i);
                return arr;
            }
            // Any other field type is taken to be a generic collection with a parameterless
            // constructor, either a dictionary or a list.
            Type[] args = t.GetGenericArguments();
            object collection = Activator.CreateInstance(t);
            if (collection is IDictionary)
            {
                // LitJson cannot map int keys itself: "0","1",… are converted here.
                foreach (string key in v.Keys)
                    ((IDictionary)collection)[Convert(new JsonData(key), args[0])] = Convert(v[key], args[1]);
            }
            else
            {
                for (int i = 0; i < v.Count; i++)
                    ((IList)collection).Add(Convert(v[i], args[0]));
            }
            return collection;
        }

        static double Number(JsonData v)
        {
            // Integers and doubles are read directly. Any other value is parsed from its text with
            // the invariant culture, so the key "3" gives 3 whatever the device locale.
            if (v.IsInt) return (int)v;
            if (v.IsDouble) return (double)v;
            return double.Parse(v.ToString(), CultureInfo.InvariantCulture);
        }
    }
}
