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
    /// <summary>
    /// Turns any model into a URL through its string form and passes the fetch to the GlideUrl
    /// loader.
    /// </summary>
    public class CustomGlideLoader : BaseGlideUrlLoader
    {
        public static Factory Fact
        {
            get
            {
                var factory = new Factory();

                return factory;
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

        protected override string GetUrl(Java.Lang.Object p0, int p1, int p2, Options p3)
        {
            return p0.ToString();
        }

        /// <summary>
        /// This loader claims every model, so it never declines one.
        /// </summary>
        public override bool Handles(Java.Lang.Object p0)
        {
            return true;
        }

        public class Factory : Java.Lang.Object, IModelLoaderFactory
        {
            public IModelLoader Build(MultiModelLoaderFactory p0)
            {
                // Delegates to whichever loader is registered for GlideUrl to InputStream.
                return new CustomGlideLoader(p0.Build(Class.FromType(typeof(GlideUrl)), Class.FromType(typeof(Java.IO.InputStream))));
            }

            public void Teardown()
            {
            }
        }
    }
}
