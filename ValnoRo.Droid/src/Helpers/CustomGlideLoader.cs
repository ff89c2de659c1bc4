/*
 * Glide model loader that treats every model as a URL. It accepts any model, turns it into a URL
 * string with ToString, and hands the fetch to whichever loader Glide's registry supplies for
 * GlideUrl to InputStream. The nested Factory is what gets registered with Glide, and each read of
 * Fact creates a new one.
 */
using System;
using Com.Bumptech.Glide.Load.Model.Stream;
using Com.Bumptech.Glide.Load.Model;
using Android.Runtime;
using Android.Content;
using ValnoRo.Core.Settings;
using Com.Bumptech.Glide.Load;
using Java.Lang;

namespace ValnoRo.Droid.Helpers
{
    public class CustomGlideLoader : BaseGlideUrlLoader
    {
        public static Factory Fact
        {
            get
            {
                return new Factory();
            }
        }

        public CustomGlideLoader(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomGlideLoader(IModelLoader concreteLoader) : base(concreteLoader)
        {
        }

        public CustomGlideLoader(IModelLoader concreteLoader, ModelCache modelCache) : base(concreteLoader, modelCache)
        {
        }

        protected override string GetUrl(Java.Lang.Object model, int width, int height, Options options)
        {
            return model.ToString();
        }

        public override bool Handles(Java.Lang.Object model)
        {
            // Returning true claims every model offered to this loader, whatever its type.
            return true;
        }

        public class Factory : Java.Lang.Object, IModelLoaderFactory
        {
            public IModelLoader Build(MultiModelLoaderFactory multiFactory)
            {
                // The concrete loader is looked up in Glide's registry, so the actual fetching
                // follows whatever GlideUrl loader is registered there.
                return new CustomGlideLoader(multiFactory.Build(Class.FromType(typeof(GlideUrl)), Class.FromType(typeof(Java.IO.InputStream))));
            }

            public void Teardown()
            {
            }
        }
    }
}
