/*
 * Maps a bound list to Android view visibility: a list with at least one item shows the view, and
 * an empty list or a non-list value collapses it.
 */
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.Extensions;
using MvvmCross.Converters;
using System;
using System.Collections;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    /// <summary>
    /// Keeps the linker from stripping members that are only reached through binding at runtime.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class EmptyListToVisibilityConverter : MvxValueConverter
    {
        /// <summary>
        /// Accepts only IList. Any other enumerable, or null, is treated as empty and hidden.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = value as IList;
            if (list == null)
            {
                // Gone, unlike Invisible, also frees the view's layout space.
                return ViewStates.Gone;
            }

            if (list.Count() > 0)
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
