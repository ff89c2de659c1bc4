/*
 * Maps a bound boolean to an Android view state. False gives Gone, which hides the view and frees
 * its layout space, and true gives Visible.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;
using Android.Graphics;
using Android.Views;

namespace ValnoRo.Droid.Converters
{
    public class BoolToVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
                return ViewStates.Gone;
            else
            {
                return ViewStates.Visible;
            }
        }
    }
}
