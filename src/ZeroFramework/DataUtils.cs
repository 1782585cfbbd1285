/*
 * Stores values in PlayerPrefs. The store type is picked from the value's runtime type, and every
 * other type is written as LitJson text. Each typed getter reads back what the matching save
 * branch wrote.
 */
using LitJson;
using UnityEngine;

namespace ZeroFramework
{
    public class DataUtils
    {
        public static void SaveData(string key, object data)
        {
            // Only exact int, float and string match here; a long, double or any object falls
            // through to the JSON branch.
            if (data is int)
            {
                PlayerPrefs.SetInt(key, (int)data);

            }
            else if (data is float)
            {
                PlayerPrefs.SetFloat(key, (float)data);
            }
            else if (data is string)
            {
                PlayerPrefs.SetString(key, (string)data);
            }
            else
            {
                PlayerPrefs.SetString(key, JsonMapper.ToJson(data));
            }
            // Flushes to disk on every call, so batching many saves costs one write each.
            PlayerPrefs.Save();
        }
        /// <summary>
        /// 默认0
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetIntData(string key,int defult = 0)
        {
            return PlayerPrefs.GetInt(key, defult);
        }

        public static float GetFloatData(string key)
        {
            // A missing key yields 0, PlayerPrefs' default for floats.
            return PlayerPrefs.GetFloat(key);
        }

        public static string GetStringData(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        /// <summary>
        /// Reads the JSON string written by SaveData's fallback branch; a missing or empty entry
        /// returns default(T), e.g. null for classes.
        /// </summary>
        public static T GetData<T>(string key)
        {
            string dataStr = PlayerPrefs.GetString(key);
            if (dataStr != null && dataStr != "")
            {
                return JsonMapper.ToObject<T>(dataStr);
            }
            return default(T);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
