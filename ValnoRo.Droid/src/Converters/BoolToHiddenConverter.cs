/*
 * Maps a bound boolean to an Android view state. False gives Invisible, which hides the view but
 * keeps its layout space, and true gives Visible.
 */
using Android.Graphics;
using Android.Views;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class BoolToHiddenConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
                return ViewStates.Invisible;
            else
            {
                return ViewStates.Visible;
            }
        }
    }
}
