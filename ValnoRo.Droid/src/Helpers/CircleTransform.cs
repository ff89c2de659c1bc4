/*
 * Glide bitmap transformation that crops the centre square of the source and paints it as a circle
 * on a new ARGB_8888 bitmap with transparent corners, then returns it through Glide's bitmap
 * resource wrapper for the given pool.
 */
using System;
using Android.Content;
using Android.Graphics;
using Com.Bumptech.Glide.Load.Engine.Bitmap_recycle;
using Com.Bumptech.Glide.Load.Resource.Bitmap;
using Java.Security;

namespace ValnoRo.Droid.Helpers
{
    public class CircleTransform : BitmapTransformation
    {
        public CircleTransform(Context context) : base(context) { }

        public string Id { get; set; }

        public override void UpdateDiskCacheKey(MessageDigest messageDigest)
        {
            messageDigest.Update(messageDigest.Digest());
        }

        protected override Bitmap Transform(IBitmapPool bitmapPool, Bitmap source, int outWidth, int outHeight)
        {
            var size = Math.Min(source.Width, source.Height);

            // The offsets centre the square on the longer side: a 200×100 source gives size 100, x
            // 50 and y 0.
            var x = (source.Width - size) / 2;
            var y = (source.Height - size) / 2;

            using (var squaredBitmap = Bitmap.CreateBitmap(source, x, y, size, size))
            {
                var bitmap = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
                var canvas = new Canvas(bitmap);
                var paint = new Paint();
                // The shader fills whatever the paint draws with the square's pixels; the circle
                // never reaches past the bitmap, so Clamp has no visible effect.
                var shader = new BitmapShader(squaredBitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
                paint.SetShader(shader);
                paint.AntiAlias = true;
                paint.SetStyle(Paint.Style.Fill);
                paint.Color = Color.ParseColor("#ffffff");

                // Centre and radius are both half the side, so a 100-pixel square gives a circle
                // at 50,50 with radius 50 touching every edge.
                var r = size / 2f;
                canvas.DrawCircle(r, r, r, paint);

                squaredBitmap.Recycle();
                return BitmapResource.Obtain(bitmap, bitmapPool).Get();
            }
        }
    }
}
