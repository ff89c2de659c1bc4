/*
 * Carries an order id, serialized as order_id, and a numeric barcode. The constructor sets both
 * fields, and the type is an IOfflineObject.
 */
using ValnoRo.Core.Unit.OfflineData.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Orders.DTO
{
    public class UpdateOrderBarcodeData : IOfflineObject
    {
        [JsonProperty(PropertyName = "order_id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "barcode")]
        public long Barcode;

        public UpdateOrderBarcodeData(string orderId, long barcode)
        {
            Id = orderId;
            Barcode = barcode;
        }
    }
}
