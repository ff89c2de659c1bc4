using Android.App;
using Android.Gms.Common;

namespace ValnoRo.Droid.Helpers
{
    /// <summary>
    /// True only when Play Services reports Success.
    /// </summary>
    public static class GooglePlayServiceHelper
    {
        public static bool IsGooglePlayServicesAvailable()
        {
            return GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Application.Context) == ConnectionResult.Success;
        }
    }
}
