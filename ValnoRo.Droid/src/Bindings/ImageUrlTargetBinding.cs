using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using ValnoRo.Droid.Helpers;

namespace ValnoRo.Droid.Bindings
{
    /// <summary>
    /// "ImageUrl" of an ImageView: the bound value ("res:name" or a URL, as the image converters
    /// give it) is loaded into the view by ImageHelper.LoadImage.
    /// </summary>
    public class ImageUrlTargetBinding : MvxAndroidTargetBinding<ImageView, string>
    {
        public ImageUrlTargetBinding(ImageView target) : base(target)
        {
        }

        protected override void SetValueImpl(ImageView target, string value)
        {
            target.LoadImage(value);
        }
    }
}
