/*
 * Renders a drawable resource, typically a vector, into a new ARGB_8888 bitmap sized to the
 * drawable's intrinsic width and height, using the application context so no activity is needed.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;

namespace ValnoRo.Droid.Helpers
{
    public static class Bitmapper
    {
        public static Bitmap GetBitmapFromVectorDrawable(int drawableId)
        {
            Drawable drawable;
            drawable = ContextCompat.GetDrawable(Android.App.Application.Context, drawableId);

            // Before Lollipop the drawable is wrapped and mutated, so drawing it cannot change
            // state shared with other instances of the same resource.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                drawable = (DrawableCompat.Wrap(drawable)).Mutate();
            }

            var bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);

            return bitmap;
        }
    }
}
