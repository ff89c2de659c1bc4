/*
 * Loads a file from device storage into an ImageView through Glide, after the same null-view and
 * activity checks the other loaders make. The path is wrapped in a Java file so Glide reads it
 * locally, and SetGlideSource adds the shared options before Into.
 */
using System;
using System.IO;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;

namespace ValnoRo.Droid.Helpers
{
    /// <summary>
    /// Treats any path starting with "/" as a file on the device.
    /// </summary>
    public class GlideFromStorageUrlLoader : GlideImageLoader
    {
        public static bool Check(ImageView imageView, string url)
        {
            return url.StartsWith("/", StringComparison.InvariantCultureIgnoreCase);
        }

        public override void Show(ImageView imageView, string url, GlideOptionalParameters optionalParameters = null)
        {
            if (imageView == null)
            {
                return;
            }

            if (ActivityFromContext.GetActivity(imageView.Context)?.IsDestroyed ?? true)
            {
                return;
            }

            // For example, "/data/img.png" is loaded from that file path.
            RequestBuilder requestBuilder = Glide.With(imageView.Context).Load(new Java.IO.File(url));
            requestBuilder = SetGlideSource(requestBuilder, optionalParameters, imageView);
            requestBuilder.Into(imageView);
        }
    }
}
