using Android.App;

namespace ValnoRo.Droid.Helpers
{
    public static class PixelsConverter
    {
        public static int DpToPx(double dp)
        {
            var metrics = Application.Context.Resources.DisplayMetrics;
            // Xdpi is the physical horizontal density, not the density bucket. For example, 10dp
            // at 320 Xdpi is 10 × 320/160 = 20px.
            int px = (int)System.Math.Round(dp * (metrics.Xdpi / (double)Android.Util.DisplayMetricsDensity.Default));
            return px;
        }
    }
}
