using Android.App;

namespace ValnoRo.Droid.Helpers
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Returns 0 for an empty string or an unknown name. A "res:" prefix is stripped, so
        /// "res:icon" looks up the drawable "icon".
        /// </summary>
        public static int GetDrawableIdFromString(this string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return 0;
            }

            var resourceName = url.StartsWith(GlideImageLoader.ResourcePrefix) ? url.Substring(GlideImageLoader.ResourcePrefix.Length) : url;
            return Application.Context.Resources.GetIdentifier(resourceName, "drawable", Application.Context.PackageName);
        }
    }
}
