/*
 * Turns a callout status into localized text for binding; each of the four listed statuses is
 * looked up through Translator by its own fixed resource key.
 */
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Callouts.Enums;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    /// <summary>
    /// MvvmCross casts the bound object to CalloutStatusEnum before calling Convert, so the switch
    /// only ever sees typed enum values.
    /// </summary>
    public class CalloutStatusLocalizeConverter : MvxValueConverter<CalloutStatusEnum, string>
    {
        /// <summary>
        /// Unmapped statuses give an empty string, not a missing-key text.
        /// </summary>
        protected override string Convert(CalloutStatusEnum value, Type targetType, object parameter, CultureInfo culture) =>
            value switch
            {
                CalloutStatusEnum.New => Translator.GetText("NewCalloutStatusString"),
                CalloutStatusEnum.Scheduled => Translator.GetText("ScheduledCalloutStatusString"),
                CalloutStatusEnum.PartialyFinished => Translator.GetText("PartialyFinishedCalloutStatusString"),
                CalloutStatusEnum.Finished => Translator.GetText("FinishedCalloutStatusString"),
                _ => string.Empty
            };
    }
}
