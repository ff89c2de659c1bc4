using ValnoRo.Core.Unit.Orders.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class OrderStatusToBarcodeFieldEnabledConverter : MvxValueConverter<OrderStatus, bool>
    {
        protected override bool Convert(OrderStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            // BarcodeFix keeps the field editable even if it is ordered at or after Proceeded.
            if (value < OrderStatus.ProceededOrder || value == OrderStatus.BarcodeFix)
            {
                return true;
            }

            return false;
        }
    }
}
