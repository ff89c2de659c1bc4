/*
 * Hides a view for small counts. Any value below 2, including zero and negatives, gives Gone, and
 * 2 or more gives Visible. For example, 1 gives Gone and 2 gives Visible.
 */
using Android.Graphics;
using Android.Views;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class CountToGoneConverter : MvxValueConverter<int, ViewStates>
    {
        protected override ViewStates Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value < 2)
                return ViewStates.Gone;
            else
            {
                return ViewStates.Visible;
            }
        }
    }
}
