/*
 * Decides whether an order control is enabled. A parameter of OrderTypes.Repeat always disables
 * it. Otherwise the control is enabled only while the status is numerically below ProceededOrder.
 */
using ValnoRo.Core.Unit.Orders.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class OrderRepeatAndStatusToEnableConverter : MvxValueConverter<OrderStatus, bool>
    {
        protected override bool Convert(OrderStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is OrderTypes)
            {
                var type = (OrderTypes)parameter;

                if (type == OrderTypes.Repeat)
                {
                    return false;
                }
            }

            // The test depends on the numeric order of the OrderStatus values, so reordering the
            // enum changes which statuses stay enabled.
            if (value < OrderStatus.ProceededOrder)
            {
                return true;
            }

            return false;
        }
    }
}
