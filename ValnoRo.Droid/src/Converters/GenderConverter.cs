/*
 * Turns a Gender value into display text through Translator, using the FemaleGenderString or
 * MaleGenderString keys. Any other enum value gives an empty string, so the bound text stays
 * blank.
 */
using Android.Runtime;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Resources;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class GenderConverter : MvxValueConverter<Gender, string>
    {
        protected override string Convert(Gender value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == Gender.Female)
            {
                return Translator.GetText("FemaleGenderString");
            }
            else if (value == Gender.Male)
            {
                return Translator.GetText("MaleGenderString");
            }

            return string.Empty;
        }
    }
}
