/*
 * Glide application module that registers CustomGlideLoader for string models producing input
 * streams and makes ARGB_8888 the default decode format for every request.
 */
using Android.Content;
using Android.Runtime;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Module;

using Java.Lang;
using Java.IO;
using Com.Bumptech.Glide.Load.Model;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Load;

namespace ValnoRo.Droid.Helpers
{
    [Register("valnoro.droid.helpers.MyGlideModule")]
    public class MyGlideModule : AppGlideModule
    {
        public override void RegisterComponents(Context context, Glide glide, Com.Bumptech.Glide.Registry registry)
        {
            // Append adds this loader after the string loaders already registered, rather than
            // replacing them.
            registry.Append(Class.FromType(typeof(String)), Class.FromType(typeof(InputStream)), CustomGlideLoader.Fact);
        }

        public override void ApplyOptions(Context context, GlideBuilder builder)
        {
            base.ApplyOptions(context, builder);
            // ARGB_8888 keeps full colour and alpha, at four bytes per pixel.
            builder.SetDefaultRequestOptions(new RequestOptions().Format(DecodeFormat.PreferArgb8888));
        }

        public override bool IsManifestParsingEnabled
        {
            // Override with false. Therefore prevent from parsing the AndroidManifest.xml and processing of metadata items
            get
            {
                return false;
            }
        }
    }
}
