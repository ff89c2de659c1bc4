/*
 * Serves image URLs that start with "anim:" by loading the loader.gif asset into the view with
 * Glide. Check matches the prefix case-insensitively. Show ignores the rest of the URL and the
 * optional parameters, and does nothing when the view is null or its activity is missing or
 * destroyed.
 */
using System;
using Android.Widget;
using Com.Bumptech.Glide;

namespace ValnoRo.Droid.Helpers
{
    public class GlideAnimationFromResourceLoader : GlideImageLoader
    {
        private static string _animationPrefix = "anim:";

        public static bool Check(ImageView imageView, string url)
        {
            return url.StartsWith(_animationPrefix, StringComparison.OrdinalIgnoreCase);
        }

        #region Overriding methods

        public override void Show(ImageView imageView, string url, GlideOptionalParameters optionalParameters = null)
        {
            if (imageView == null)
                return;

            var activity = ActivityFromContext.GetActivity(imageView.Context);
            // Glide refuses to start a load for a destroyed activity, so the load is skipped in
            // that case.
            if (activity == null || activity.IsDestroyed)
                return;

            Glide
                .With(imageView.Context)
                .Load(Android.Net.Uri.Parse("file:///android_asset/loader.gif"))
                .Into(imageView);
        }
        #endregion
    }
}
