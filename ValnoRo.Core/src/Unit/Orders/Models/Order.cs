/*
 * Maps one order to and from its JSON form: Newtonsoft.Json reads each property from the key in
 * its JsonProperty attribute, and the class also implements IOfflineObject.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValnoRo.Core.Unit.OfflineData.Models;
using ValnoRo.Core.Unit.Orders.Enums;

namespace ValnoRo.Core.Unit.Orders.Models
{
    /// <summary>
    /// Wire form of an order. The JSON names are the keys used on the wire. Services, questions and
    /// tubes travel inside the order.
    /// </summary>
    public class Order : IOfflineObject
    {
        /// <summary>
        /// The wire key comes from the attribute, not the property name, so renaming any property
        /// here leaves the JSON unchanged, while changing a PropertyName string changes what is
        /// read and written.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "orders_services")]
        public IEnumerable<OrderService> OrdersServices { get; set; }
        [JsonProperty(PropertyName = "department_id")]
        public string DepartmentId { get; set; }
        [JsonProperty(PropertyName = "creator_id")]
        public string CreatorId { get; set; }
        [JsonProperty(PropertyName = "responsible_user_id")]
        public string ResponsibleUserId { get; set; }
        /// <summary>
        /// No converter attribute is set on this enum, so its JSON form depends on the serializer
        /// settings in use.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public OrderStatus Status { get; set; }
        /// <summary>
        /// Stored as a raw long, not a DateTime, so the value passes through serialization without
        /// any date conversion here.
        /// </summary>
        [JsonProperty(PropertyName = "creation_date_time")]
        public long CreationDateTime { get; set; }
        [JsonProperty(PropertyName = "execution_date_time")]
        public long ExecutionDateTime { get; set; }
        [JsonProperty(PropertyName = "web_code")]
        public string WebCode { get; set; }
        [JsonProperty(PropertyName = "order_type")]
        public OrderTypes OrderType { get; set; }
        [JsonProperty(PropertyName = "barcode")]
        public long Barcode { get; set; }
        [JsonProperty(PropertyName = "discount_id")]
        public string DiscountId { get; set; }
        [JsonProperty(PropertyName = "discount_number")]
        public string DiscountNumber { get; set; }
        [JsonProperty(PropertyName = "patient_id")]
        public string PatientId { get; set; }
        [JsonProperty(PropertyName = "doctor_id")]
        public string DoctorId { get; set; }
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public double Amount { get; set; }
        [JsonProperty(PropertyName = "price")]
        public double Price { get; set; }
        [JsonProperty(PropertyName = "discount_amount")]
        public double DiscountAmount { get; set; }
        [JsonProperty(PropertyName = "working_days")]
        public int WorkingDays { get; set; }
        [JsonProperty(PropertyName = "payment_id")]
        public string PaymentId { get; set; }
        [JsonProperty(PropertyName = "refund_type")]
        public OrderRefundType RefundType { get; set; }
        /// <summary>
        /// The C# name differs from its wire key "updated", so code that searches the JSON for this
        /// field must use the key.
        /// </summary>
        [JsonProperty(PropertyName = "updated")]
        public long LastUpdated { get; set; }
        /// <summary>
        /// The wire key is "deleted"; the Is prefix exists only on the C# side.
        /// </summary>
        [JsonProperty(PropertyName = "deleted")]
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Nullable, so an order may carry no substance type.
        /// </summary>
        [JsonProperty(PropertyName = "order_substance_type")]
        public SubstanceTypeEnum? SubstanceType { get; set; }
        /// <summary>
        /// A missing "questions" key leaves this list null after deserialization, so readers should
        /// not assume it is empty.
        /// </summary>
        [JsonProperty(PropertyName = "questions")]
        public List<PreanalyticQuestion> Questions { get; set; }
        /// <summary>
        /// As with Questions, a missing "tubes" key leaves this null rather than empty.
        /// </summary>
        [JsonProperty(PropertyName = "tubes")]
        public List<PreanalyticTube> Tubes{ get; set; }
    }
}
