using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Orders.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace ValnoRo.Droid.Converters
{
    public class OrderStatusToStringConverter : MvxValueConverter<OrderStatus, string>
    {
        /// <summary>
        /// Unmapped values show the enum's name, or its number when no name matches.
        /// </summary>
        protected override string Convert(OrderStatus value, Type targetType, object parameter, CultureInfo culture) =>
            value switch
            {
                OrderStatus.New => Translator.GetText("NewOrderStatusString"),
                OrderStatus.Saved => Translator.GetText("SavedOrderStatusString"),
                OrderStatus.Proceeded => Translator.GetText("ProceededOrderStatusString"),
                OrderStatus.Done => Translator.GetText("CompletedOrderStatusString"),
                OrderStatus.ErrorBarcode => Translator.GetText("BarcodeFixStatusString"),
                OrderStatus.Portfolio => Translator.GetText("CanceledOrderStatusString"),
                _ => string.Format("{0}", value)
            };
    }
}
