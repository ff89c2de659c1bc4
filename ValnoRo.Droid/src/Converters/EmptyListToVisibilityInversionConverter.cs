/*
 * Shows a view only when a bound list is null or empty, and hides it with Gone once the list has
 * at least one item.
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
    /// Preserve stops the Xamarin linker from stripping the members, which bindings reach only
    /// through reflection.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class EmptyListToVisibilityInversionConverter : MvxValueConverter<IList, ViewStates>
    {
        protected override ViewStates Convert(IList value, Type targetType, object parameter, CultureInfo culture)
        {
            // The null check runs first, so Count() is never called on null. A null list is
            // treated like an empty one.
            if (value != null && value.Count() > 0)
            {
                return ViewStates.Gone;
            }
            else
            {
                return ViewStates.Visible;
            }
        }
    }
}
