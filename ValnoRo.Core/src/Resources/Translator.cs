using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace ValnoRo.Core.Resources
{
    /// <summary>
    /// Texts of the app by key, read once from the embedded Strings.json. A key with no text is
    /// returned as it is, so a server message or an already formatted text passes through.
    /// </summary>
    public static class Translator
    {
        private const string Language = "en";
        private const string ResourceName = "ValnoRo.Core.Resources.Strings.json";

        private static readonly object _lock = new object();
        private static Dictionary<string, string> _texts;

        public static string DoneTitle => GetText(nameof(DoneTitle));

        public static string BirthDayString => GetText(nameof(BirthDayString));

        public static string GetText(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            return Texts.TryGetValue(key, out var text) ? text : key;
        }

        /// <summary>
        /// Two-letter code of the language the texts are written in.
        /// </summary>
        public static string GetLanguage()
        {
            return Language;
        }

        private static Dictionary<string, string> Texts
        {
            get
            {
                lock (_lock)
                {
                    return _texts ?? (_texts = Load());
                }
            }
        }

        private static Dictionary<string, string> Load()
        {
            using (var stream = typeof(Translator).GetTypeInfo().Assembly.GetManifestResourceStream(ResourceName))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
            }
        }
    }
}
