/*
 * Parses colour text such as "#FF36A8" into an Android Color. Color.ParseColor throws on text it
 * cannot parse.
 */
using Android.Graphics;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class StringToColorConverter : MvxValueConverter<string, Color>
    {
        protected override Color Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return Color.ParseColor(value);
        }
    }
}
