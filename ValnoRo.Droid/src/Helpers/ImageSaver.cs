/*
 * Captures what an ImageView currently draws through its drawing cache and returns it as PNG
 * bytes. The quality argument of 0 has no effect, because PNG compression is lossless.
 */
using Android.Graphics;
using Android.Widget;
using System.IO;

namespace ValnoRo.Droid.Helpers
{
    public static class ImageSaver
    {
        public static byte[] GetBytesFromImageView(this ImageView image)
        {
            image.BuildDrawingCache();
            Bitmap bitmap = image.GetDrawingCache(false);

            byte[] bitmapData;
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
                bitmapData = stream.ToArray();
            }

            return bitmapData;
        }
    }
}
