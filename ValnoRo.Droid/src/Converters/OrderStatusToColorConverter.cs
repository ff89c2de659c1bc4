/*
 * Picks the display color for an order status. Some statuses use hex strings and the rest use
 * named Android colors.
 */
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
                case OrderStatus.NewOrder:
                    // ParseColor reads #AARRGGBB here, so the leading FF makes the color fully
                    // opaque.
                    return Color.ParseColor("#FF333333");
                case OrderStatus.SavedOrder:
                    return Color.ParseColor("#FFF27506");
                case OrderStatus.CanceledOrder:
                    // Canceled and BarcodeFix both get red shades and differ only by darkness, so
                    // the two stay visually apart.
                    return Color.DarkRed;
                case OrderStatus.BarcodeFix:
                    return Color.Red;
                case OrderStatus.CompletedOrder:
                    return Color.DarkBlue;
                case OrderStatus.ProceededOrder:
                    return Color.ParseColor("#FF139757");
                default:
                    // Transparent leaves whatever is behind the bound view showing through.
                    return Color.Transparent;
            }
        }
    }
}
