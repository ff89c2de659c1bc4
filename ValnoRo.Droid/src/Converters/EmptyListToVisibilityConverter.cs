using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.Extensions;
using MvvmCross.Converters;
using System;
using System.Collections;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    [Preserve(AllMembers = true)]
    public class EmptyListToVisibilityConverter : MvxValueConverter
    {
        /// <summary>
        /// Accepts only IList. Any other enumerable, or null, is treated as empty and hidden.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumerable = value as IList;
            if (enumerable == null)
            {
                return ViewStates.Gone;
            }

            if (enumerable.Count() > 0)
            {
                return ViewStates.Visible;
            }
            else
            {
                return ViewStates.Gone;
            }
        }
    }
}
