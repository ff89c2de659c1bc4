/*
 * Stores settings in the default shared preferences as JSON strings. The key defaults to the
 * caller's member name, so a property X reads and writes the key "X". A value that is missing or
 * empty yields the supplied default.
 */
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Preferences;
using ValnoRo.Core.PlatformAbstractions;
using Newtonsoft.Json;

namespace ValnoRo.Droid.Services
{
    public class DroidSettingsBaseService: ISettingsBaseService
    {
        private readonly ISharedPreferences _prefs;

        public DroidSettingsBaseService()
        {
            _prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        }

        public T Get<T>(T defaultValue = default, [CallerMemberName] string key = "")
        {
            var val = _prefs.GetString(key, null);

            // Example: a key that was never set returns defaultValue, and no deserialization takes
            // place.
            if (val == null || string.IsNullOrEmpty(val))
                return defaultValue;

            return JsonConvert.DeserializeObject<T>(val);
        }

        public void Set<T>(T value, [CallerMemberName] string key = "")
        {
            var val = JsonConvert.SerializeObject(value);
            var editor = _prefs.Edit();
            editor.PutString(key, val);
            // Apply updates the in-memory preferences at once and writes to disk asynchronously.
            editor.Apply();
        }
    }
}
