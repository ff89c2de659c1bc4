/*
 * Entry point for showing an image in an ImageView. LoadImage handles a null view, a missing or
 * destroyed activity and an empty url itself; otherwise it runs each registered loader's check and
 * lets the first match show the url. The loaders, a lazily built header set and the transformation
 * table are static state shared by the whole process, and TransformsDictionary is where
 * GlideImageLoader picks its bitmap transformation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Load.Model;
using Com.Bumptech.Glide.Load.Resource.Bitmap;
using Com.Bumptech.Glide.Load.Resource.Drawable;
using Com.Bumptech.Glide.Request;
using Java.IO;
using Newtonsoft.Json;
using ValnoRo.Droid.Enums;

namespace ValnoRo.Droid.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// The first key whose check passes wins. Dictionary enumeration order is not guaranteed by
        /// contract. GlideFromUrlLoader's "http" check also matches any base URI that starts with
        /// http, so the API loader is checked before it.
        /// </summary>
        private static IDictionary<Func<ImageView, string, bool>, GlideImageLoader> _loaderDictionary = new Dictionary<Func<ImageView, string, bool>, GlideImageLoader>
        {
            {GlideAnimationFromResourceLoader.Check, new GlideAnimationFromResourceLoader()},
            {FromResourceLoader.Check, new FromResourceLoader()},
            {GlideFromResourceLoader.Check, new GlideFromResourceLoader()},
            {GlideFromMediaUrlLoader.Check, new GlideFromMediaUrlLoader()},
            {GlideFromStorageUrlLoader.Check, new GlideFromStorageUrlLoader()},
            {GlideFromApiUrlLoader.Check, new GlideFromApiUrlLoader()},
            {GlideFromUrlLoader.Check, new GlideFromUrlLoader()},
        };

        /// <summary>
        /// Null until Headers is first read or assigned.
        /// </summary>
        private static IHeaders _headers;

        public static IHeaders Headers
        {
            get
            {
                // The default header set is built on first read and kept; a value given to the
                // setter replaces it, and setting null makes the next read build the default
                // again.
                return _headers ?? (_headers = new LazyHeaders.Builder()
                    .AddHeader("AppSettings.SecureHeader", "")
                    .Build());
            }

            set
            {
                _headers = value;
            }
        }

        /// <summary>
        /// Although marked async it awaits nothing, so all the work, including the loader's Show,
        /// runs synchronously on the calling thread.
        /// </summary>
        public static async Task LoadImage(this ImageView imageView, string url, GlideOptionalParameters optionalParameters = null)
        {
            if (imageView == null)
            {
                return;
            }

            // Glide refuses loads for a destroyed activity, so a view with no activity or a
            // destroyed one is left untouched.
            if (ActivityFromContext.GetActivity(imageView.Context)?.IsDestroyed ?? true)
            {
                return;
            }

            // With no url the view is cleared unless the placeholder names a drawable, which is
            // then shown center-cropped; a placeholder naming no drawable leaves the view as it
            // was.
            if (string.IsNullOrEmpty(url))
            {
                if (string.IsNullOrEmpty(optionalParameters?.Placeholder))
                {
                    imageView.SetImageBitmap(null);
                    return;
                }

                var drawableId = optionalParameters.Placeholder.GetDrawableIdFromString();
                if (drawableId != 0)
                {
                    imageView.SetImageResource(drawableId);
                    imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
                }

                return;
            }

            // If no check matches, FirstOrDefault yields a default pair whose Value is null, and
            // nothing is loaded.
            var glideImageLoader = _loaderDictionary
                 .FirstOrDefault(x => x.Key.Invoke(imageView, url))
                 .Value;

            if (glideImageLoader != null)
            {
                // Checked again just before Show, after the loader checks have run.
                if (ActivityFromContext.GetActivity(imageView.Context)?.IsDestroyed ?? true)
                {
                    return;
                }

                glideImageLoader.Show(imageView, url, optionalParameters);
            }
        }

        /// <summary>
        /// NoTransformation maps to null, which SetTransformation treats as no change; the single
        /// CircleTransform is built with the application context and reused by every request that
        /// asks for a circle.
        /// </summary>
        public static Dictionary<TransformEnum, BitmapTransformation> TransformsDictionary = new Dictionary<TransformEnum, BitmapTransformation>()
        {
            {TransformEnum.NoTransformation,    null },
            {TransformEnum.CircleTransformation, new CircleTransform(Application.Context)}
        };
    }
}
