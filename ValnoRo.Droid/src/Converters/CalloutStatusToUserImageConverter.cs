/*
 * Picks an image reference for a callout status. Finished gives the green user image and any other
 * status gives the orange one, both as "res:"-prefixed strings.
 */
using ValnoRo.Core.Unit.Callouts.Enums;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class CalloutStatusToUserImageConverter : MvxValueConverter<CalloutStatusEnum, string>
    {
        protected override string Convert(CalloutStatusEnum value, Type targetType, object parameter, CultureInfo culture) =>
            value switch
            {
                CalloutStatusEnum.Finished => "res:user_green",
                _ => "res:user_orange"
            };
    }
}
