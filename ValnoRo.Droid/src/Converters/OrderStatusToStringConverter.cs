/*
 * Gives the display text for an order status. Each of the six listed statuses is looked up through
 * Translator by its own resource key.
 */
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Orders.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    /// <summary>
    /// For the fallback, string.Format uses the enum's ToString, so a value cast from 42 that
    /// matches no member shows as "42".
    /// </summary>
    public class OrderStatusToStringConverter : MvxValueConverter<OrderStatus, string>
    {
        /// <summary>
        /// Unmapped values show the enum's name, or its number when no name matches.
        /// </summary>
        protected override string Convert(OrderStatus value, Type targetType, object parameter, CultureInfo culture) =>
            value switch
            {
                OrderStatus.NewOrder => Translator.GetText("NewOrderStatusString"),
                OrderStatus.SavedOrder => Translator.GetText("SavedOrderStatusString"),
                OrderStatus.ProceededOrder => Translator.GetText("ProceededOrderStatusString"),
                OrderStatus.CompletedOrder => Translator.GetText("CompletedOrderStatusString"),
                OrderStatus.BarcodeFix => Translator.GetText("BarcodeFixStatusString"),
                OrderStatus.CanceledOrder => Translator.GetText("CanceledOrderStatusString"),
                _ => string.Format("{0}", value)
            };
    }
}
