/*
 * Enables a bound control only while the order status is numerically below ProceededOrder.
 * ProceededOrder and every higher value give false.
 */
using ValnoRo.Core.Unit.Orders.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class OrderStatusToEnabledConverter : MvxValueConverter<OrderStatus, bool>
    {
        protected override bool Convert(OrderStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value < OrderStatus.ProceededOrder)
            {
                return true;
            }

            return false;
        }
    }
}
