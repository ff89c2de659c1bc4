using System;
using System.Globalization;
using Android.Views;
using ValnoRo.Core.Unit.Callouts.Enums;
using MvvmCross.Converters;

namespace ValnoRo.Droid.Converters
{
    public class CalloutStatusToCloseCalloutVisibilityConverter : MvxValueConverter<CalloutStatusEnum, ViewStates>
    {
        /// <summary>
        /// Only Finished hides the close-callout control (Gone, so it takes no layout space); every
        /// other status, including any added later, shows it.
        /// </summary>
        protected override ViewStates Convert(CalloutStatusEnum value, Type targetType, object parameter, CultureInfo culture) => 
            value == CalloutStatusEnum.Finished ? ViewStates.Gone : ViewStates.Visible;
    }
}
