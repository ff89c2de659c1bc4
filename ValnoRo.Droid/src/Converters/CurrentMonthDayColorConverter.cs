/*
 * Chooses a day colour from a boolean value and an optional parameter. A boxed true parameter wins
 * and yields colorActiveMonthDay whatever the value is. Otherwise the value picks colorActiveDay
 * or colorInactiveDay. Each colour is parsed from resources on every call.
 */
using Android.Graphics;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class CurrentMonthDayColorConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that is not a bool, including null, falls through to the choice made by
            // the value.
            if (parameter is bool && (bool)parameter)
            {
                return Color.ParseColor(Android.App.Application.Context.Resources.GetString(Resource.Color.colorActiveMonthDay));
            }
            else
            {
                if (value)
                    return Color.ParseColor(Android.App.Application.Context.Resources.GetString(Resource.Color.colorActiveDay));
                else
                    return Color.ParseColor(Android.App.Application.Context.Resources.GetString(Resource.Color.colorInactiveDay));
            }
        }

    }
}
