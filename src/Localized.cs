/*
 * Looks up texts by key in a JSON object loaded from the Strings resource on first use and kept
 * afterwards.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ColoringLuna
{
    /// <summary>
    /// The texts of src/Resources/Strings.json by key.
    /// </summary>
    public static class Localized
    {
        private static Dictionary<string, string> _strings;

        public static string GetString(string key)
        {
            if (_strings == null)
            {
                _strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Strings").text);
            }
            // A missing key throws KeyNotFoundException.
            return _strings[key];
        }
    }
}
