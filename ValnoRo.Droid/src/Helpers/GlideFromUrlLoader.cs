/*
 * Loads web images into an ImageView through Glide, passing the URL string as the model. Show
 * skips a null view or a missing or destroyed activity, and the shared options come from
 * SetGlideSource before Into.
 */
using System;
using Android.Widget;
using Com.Bumptech.Glide;

using Com.Bumptech.Glide.Request;

namespace ValnoRo.Droid.Helpers
{
    /// <summary>
    /// Matches any string starting with "http", so https URLs match too.
    /// </summary>
    public class GlideFromUrlLoader : GlideImageLoader
    {
        public static bool Check(ImageView imageView, string url)
        {
            return url.StartsWith("http", StringComparison.InvariantCultureIgnoreCase);
        }

        public override void Show(ImageView imageView, string url, GlideOptionalParameters optionalParameters = null)
        {
            if (imageView == null)
            {
                return;
            }

            // A context with no activity counts as destroyed here.
            if (ActivityFromContext.GetActivity(imageView.Context)?.IsDestroyed ?? true)
            {
                return;
            }

            RequestBuilder requestBuilder = Glide.With(imageView.Context).Load(url);
            requestBuilder = SetGlideSource(requestBuilder, optionalParameters, imageView);
            requestBuilder.Into(imageView);
        }
    }
}
