using ValnoRo.Core.Unit.Orders.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class OrderStatusToUserImageConverter : MvxValueConverter<OrderStatus, string>
    {
        protected override string Convert(OrderStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            // Statuses at or above Proceeded, except BarcodeFix, are green. Other values give an
            // empty string, meaning no image.
            if (value == OrderStatus.SavedOrder || value == OrderStatus.NewOrder)
                return "res:user_orange";
            else if (value == OrderStatus.BarcodeFix)
                return "res:user_red";
            else if (value >= OrderStatus.ProceededOrder)
                return "res:user_green";
            else
                return string.Empty;
        }
    }
}
