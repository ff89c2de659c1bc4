/*
 * Loads images whose URL starts with the app's base URI into an ImageView through Glide. Show
 * returns early for a null view or a missing or destroyed activity, then SetGlideSource adds the
 * shared placeholder, size and optional settings before Into starts the request.
 */
using System;
using Android.Widget;
using Com.Bumptech.Glide;

using Com.Bumptech.Glide.Request;
using ValnoRo.Core.Settings;

namespace ValnoRo.Droid.Helpers
{
    /// <summary>
    /// Handles URLs under the app's base URI.
    /// </summary>
    public class GlideFromApiUrlLoader : GlideImageLoader
    {
        public static bool Check(ImageView imageView, string url)
        {
            return url.StartsWith(SettingUriData.BaseUri, StringComparison.InvariantCultureIgnoreCase);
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

          // The URL is passed to Glide as a plain string.
          RequestBuilder requestBuilder = Glide.With(imageView.Context).Load(url);
            requestBuilder = SetGlideSource(requestBuilder, optionalParameters, imageView);
            requestBuilder.Into(imageView);
        }
    }
}
