/*
 * Turns a callout status into a colour for binding. Only Finished maps to the callout_green colour
 * resource, and every other status gets callout_orange. Each call reads the colour from app
 * resources as a string and parses it.
 */
using Android.Graphics;
using ValnoRo.Core.Unit.Callouts.Enums;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class CalloutStatusConverter : MvxValueConverter<CalloutStatusEnum, Color>
    {
        protected override Color Convert(CalloutStatusEnum value, Type targetType, object parameter, CultureInfo culture) =>
            value switch
            {
                CalloutStatusEnum.Finished => Color.ParseColor(Android.App.Application.Context.Resources.GetString(Resource.Color.callout_green)),
                _ => Color.ParseColor(Android.App.Application.Context.Resources.GetString(Resource.Color.callout_orange))
            };
    }
}
