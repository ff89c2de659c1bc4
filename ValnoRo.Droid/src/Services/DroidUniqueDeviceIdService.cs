/*
 * Returns the Android secure ANDROID_ID setting as the device id.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using ValnoRo.Core.PlatformAbstractions;

using Preserve = Android.Runtime.PreserveAttribute;

namespace ValnoRo.Droid.Services
{
    /// <summary>
    /// Keeps the linker from stripping members that are reached only through reflection or
    /// resolution.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class DroidUniqueDeviceIdService : IUniqueDeviceIdService
    {
        public string UniqueDeviceId => Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
    }
}
