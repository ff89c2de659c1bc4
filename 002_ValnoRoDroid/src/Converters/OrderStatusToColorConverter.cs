using Android.Graphics;
using ValnoRo.Core.Unit.Orders.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class OrderStatusToColorConverter : MvxValueConverter<OrderStatus, Color>
    {
        protected override Color Convert(OrderStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlisted statuses are transparent.
            switch (value)
            {
                case OrderStatus.New:
                    return Color.ParseColor("#FF333333");
                case OrderStatus.Saved:
                    return Color.ParseColor("#FFF27506");
                case OrderStatus.Portfolio:
                    return Color.DarkRed;
                case OrderStatus.ErrorBarcode:
                    return Color.Red;
                case OrderStatus.Done:
                    return Color.DarkBlue;
                case OrderStatus.Proceeded:
                    return Color.ParseColor("#FF139757");
                default:
                    return Color.Transparent;
            }
        }
    }
}
