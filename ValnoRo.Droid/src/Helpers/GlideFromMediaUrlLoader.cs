/*
 * Loads content-scheme URIs through Glide: the url is parsed into an Android Uri, the shared
 * placeholder, size and option settings are applied, and the result goes into the view.
 */
using System;
using Android.Net;
using Android.Widget;
using Com.Bumptech.Glide;

using Com.Bumptech.Glide.Request;

namespace ValnoRo.Droid.Helpers
{
    public class GlideFromMediaUrlLoader : GlideImageLoader
    {
        public static string MediaStorePrefix = "content";

        public static bool Check(ImageView imageView, string url)
        {
            // Only the prefix is compared, ignoring case, so any string beginning with "content"
            // matches.
            return url.StartsWith(MediaStorePrefix, StringComparison.InvariantCultureIgnoreCase);
        }

        public override void Show(ImageView imageView, string url, GlideOptionalParameters optionalParameters = null)
        {
            if (imageView == null)
            {
                return;
            }

            // A null activity counts as destroyed too, so views whose context has no activity are
            // skipped.
            if (ActivityFromContext.GetActivity(imageView.Context)?.IsDestroyed ?? true)
            {
                return;
            }

           RequestBuilder requestBuilder = Glide.With(imageView.Context).Load(Android.Net.Uri.Parse(url));
            requestBuilder = SetGlideSource(requestBuilder, optionalParameters, imageView);
            requestBuilder.Into(imageView);
        }
    }
}
