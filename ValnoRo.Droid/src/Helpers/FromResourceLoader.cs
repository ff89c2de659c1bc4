/*
 * Shows a drawable named by a "res:" url directly with SetImageResource, without going through
 * Glide, for image views that have no maximum width or height set.
 */
using System;
using Android.Widget;

namespace ValnoRo.Droid.Helpers
{
    public class FromResourceLoader : GlideImageLoader
    {
        public static bool Check(ImageView imageView, string url)
        {
            // int.MaxValue is what both maxima report when unset, so views with a size limit fall
            // through to the other loaders.
            return url.StartsWith(ResourcePrefix, StringComparison.InvariantCultureIgnoreCase) &&
                   imageView.MaxWidth == int.MaxValue &&
                   imageView.MaxHeight == int.MaxValue;
        }

        public override void Show(ImageView imageView, string url, GlideOptionalParameters optionalParameters = null)
        {
            var resId = url.GetDrawableIdFromString();
            if (resId != 0)
            {
                // Posting to the main looper makes the assignment run on the UI thread whatever
                // thread calls Show; a name with no drawable (id 0) shows nothing.
                using (var handler = new Android.OS.Handler(Android.OS.Looper.MainLooper))
                {
                    handler.Post(() =>
                    {
                        imageView.SetImageResource(resId);

                    });
                }
            }
        }
    }
}
