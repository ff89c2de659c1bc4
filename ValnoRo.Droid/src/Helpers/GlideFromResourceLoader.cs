/*
 * Loads a drawable resource named by a resource-prefixed URL into an ImageView through Glide, with
 * a cross-fade. Check accepts such a URL only when the view has a finite maximum width or height.
 * Show turns the URL into a drawable id. It stops on id 0, a null view, or a missing or destroyed
 * activity. Otherwise it applies any optional parameters through the base class and then loads.
 */
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Resource.Drawable;
using Com.Bumptech.Glide.Request;
using System;

namespace ValnoRo.Droid.Helpers
{
    public class GlideFromResourceLoader : GlideImageLoader
    {
        public static bool Check(ImageView imageView, string url)
        {
            // MaxWidth and MaxHeight are int.MaxValue when no limit is set, so a view with neither
            // limit fails this check.
            return (url.StartsWith(ResourcePrefix, StringComparison.OrdinalIgnoreCase) && (imageView.MaxWidth != int.MaxValue || imageView.MaxHeight != int.MaxValue));
        }

        #region Overriding methods

        public override void Show(ImageView imageView, string url, GlideOptionalParameters optionalParameters = null)
        {
            var resourceId = url.GetDrawableIdFromString();
            if (resourceId == 0)
            {
                return;
            }

            if (imageView == null)
            {
                return;
            }

            var activity = ActivityFromContext.GetActivity(imageView.Context);
            if (activity == null || activity.IsDestroyed)
            {
                return;
            }

            var requestOptions = new RequestOptions();
            var builder = Glide.With(imageView.Context).Load(resourceId);

            if (optionalParameters != null)
                builder = SetGlideProperty(builder, optionalParameters);
            builder.Transition(DrawableTransitionOptions.WithCrossFade())
                    .Into(imageView);
        }
        #endregion
    }
}
