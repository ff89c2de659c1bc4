using Android.App;

namespace ValnoRo.Droid.Helpers
{
    public static class PixelsConverter
    {
        public static int DpToPx(double dp)
        {
            var metrics = Application.Context.Resources.DisplayMetrics;
            // Density is the logical density (the density bucket over 160). For example, 10dp
            // at density 2 is 10 × 2 = 20px.
            return (int)System.Math.Round(dp * metrics.Density);
        }
    }
}
