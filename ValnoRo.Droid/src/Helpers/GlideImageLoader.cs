/*
 * Base class for the image loaders: each subclass decides in Show where the image comes from,
 * while SetGlideSource turns the optional parameters into Glide request options. SetGlideSource
 * builds one RequestOptions for placeholder, size override and memory-cache skipping and applies
 * it last, after SetGlideProperty and the animation and disk-cache helpers have applied their own
 * options. Every helper returns the builder, with or without added options, so calls are chained
 * by reassignment.
 */
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;

namespace ValnoRo.Droid.Helpers
{
    public abstract class GlideImageLoader
    {
        /// <summary>
        /// Marks a url as a drawable resource name; GetDrawableIdFromString strips it before the
        /// lookup.
        /// </summary>
        public static string ResourcePrefix => "res:";

        public abstract void Show(ImageView imageView, string url, GlideOptionalParameters optionalParameters = null);

        /// <summary>
        /// Needs non-null parameters, since both helpers read their members directly; scale type is
        /// applied before the transformation.
        /// </summary>
        public RequestBuilder SetGlideProperty(RequestBuilder builder, GlideOptionalParameters optionalParameters)
        {
            builder = SetScaleType(builder, optionalParameters);
            builder = SetTransformation(builder, optionalParameters);
            return builder;
        }

        public RequestBuilder SetGlideSource(RequestBuilder builder, GlideOptionalParameters optionalParameters, ImageView imageView)
        {
            var glideOptions = new RequestOptions();

            // A placeholder that names no drawable gives id 0 and is ignored; before Lollipop no
            // placeholder is set at all.
            if (!string.IsNullOrEmpty(optionalParameters?.Placeholder))
            {
                var drawableId = optionalParameters.Placeholder.GetDrawableIdFromString();
                if (drawableId != 0 && Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                {
                    glideOptions.Placeholder(drawableId);
                }
            }

            // The decode size is forced to the view's maxima only when both are set; otherwise
            // Glide's default sizing applies.
            if (imageView.MaxWidth != int.MaxValue && imageView.MaxHeight != int.MaxValue)
            {
                glideOptions.Override(imageView.MaxWidth, imageView.MaxHeight);
            }

            // With no parameters only placeholder and override can apply, and the helpers below,
            // which dereference the parameters, are skipped.
            if (optionalParameters == null)
            {
                return builder.Apply(glideOptions);
            }

            builder = SetGlideProperty(builder, optionalParameters);

            // Set on glideOptions rather than on the builder, so it takes effect with the final
            // Apply below.
            glideOptions.SkipMemoryCache(optionalParameters.SkipMemoryCache);

            builder = SetGlideAnim(builder, optionalParameters);

            builder = SetGlideCacheStrategy(builder, optionalParameters);

            return builder.Apply(glideOptions);
        }

        private RequestBuilder SetGlideAnim(RequestBuilder builder, GlideOptionalParameters optionalParameters)
        {
            // Any other animation value leaves Glide's default transition in place.
            switch (optionalParameters.GlideAnimType)
            {
                case Enums.GlideAnim.DontAnimate:

                    return builder.Transition(Com.Bumptech.Glide.GenericTransitionOptions.WithNoTransition());

                case Enums.GlideAnim.Animate:

                    return builder.Transition(Com.Bumptech.Glide.Load.Resource.Drawable.DrawableTransitionOptions.WithCrossFade());
            }

            return builder;
        }

        private RequestBuilder SetGlideCacheStrategy(RequestBuilder builder, GlideOptionalParameters optionalParameters)
        {
            var glideOptions = new RequestOptions();
            // An unmatched value applies empty options, keeping the default disk cache strategy.
            switch (optionalParameters.GlideCacheStrategy)
            {
                case Enums.GlideCacheStrategy.All:
                    glideOptions.InvokeDiskCacheStrategy(DiskCacheStrategy.All);
                    break;
                case Enums.GlideCacheStrategy.None:
                    glideOptions.InvokeDiskCacheStrategy(DiskCacheStrategy.None);
                    break;
                // Result caches the transformed resource, and Source the original data.
                case Enums.GlideCacheStrategy.Result:
                    glideOptions.InvokeDiskCacheStrategy(DiskCacheStrategy.Resource);
                    break;
                case Enums.GlideCacheStrategy.Source:
                    glideOptions.InvokeDiskCacheStrategy(DiskCacheStrategy.Data);
                    break;
            }

            return builder.Apply(glideOptions);
        }

        private RequestBuilder SetScaleType(RequestBuilder builder, GlideOptionalParameters optionalParameters)
        {
            RequestOptions glideOptions = new RequestOptions();
            // Other scale values add neither crop nor fit, leaving Glide's defaults.
            switch (optionalParameters.ScaleType)
            {
                case Enums.ScaleTypeEnum.CenterCrop:
                    glideOptions.CenterCrop();
                    break;
                case Enums.ScaleTypeEnum.FitCenter:
                    glideOptions.FitCenter();
                    break;
            }

            return builder.Apply(glideOptions);
        }

        private RequestBuilder SetTransformation(RequestBuilder builder, GlideOptionalParameters optionalParameters)
        {
            Com.Bumptech.Glide.Load.Resource.Bitmap.BitmapTransformation transformationModifier = null;

            // A missing key and NoTransformation, which maps to null, both leave the builder
            // unchanged.
            ImageHelper.TransformsDictionary.TryGetValue(optionalParameters.Transform, out transformationModifier);

            if (transformationModifier == null)
            {
                return builder;
            }

            var glideOptions = new RequestOptions();
            glideOptions.Transform(transformationModifier);

            return builder.Apply(glideOptions);
        }
    }
}
