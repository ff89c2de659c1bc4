/*
 * sqlite-net mapping for the "Orders" table, holding one order's own columns. Patient, doctor,
 * discount, payment, creator and department appear only as ids. All three times (creation,
 * execution, last update) are stored as long values. Services, questions and tubes are kept in
 * their own tables, which point back here through OrderId.
 */
using ValnoRo.Core.Unit.Database.Models;
using ValnoRo.Core.Unit.Orders.Enums;
using ValnoRo.Core.Unit.Orders.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Orders.Entities
{
    [Table("Orders")]
    public class OrderEntity : Entity
    {
        public string Id { get; set; }

        public string DepartmentId { get; set; }

        public string CreatorId { get; set; }

        public string ResponsibleUserId { get; set; }

        public OrderStatus Status { get; set; }

        public long CreationDateTime { get; set; }

        public long ExecutionDateTime { get; set; }

        public string WebCode { get; set; }

        public OrderTypes OrderType { get; set; }

        /// <summary>
        /// Not nullable, so an order whose barcode was never set stores 0.
        /// </summary>
        public long Barcode { get; set; }

        public string DiscountId { get; set; }

        public string DiscountNumber { get; set; }

        public string PatientId { get; set; }

        public string DoctorId { get; set; }

        public string Comment { get; set; }

        public double DiscountAmount { get; set; }

        public double Price { get; set; }

        public double Amount { get; set; }

        public int WorkingDays { get; set; }

        public string PaymentId { get; set; }

        public OrderRefundType RefundType { get; set; }

        public long LastUpdated { get; set; }

        /// <summary>
        /// The only nullable column here, so a missing substance type stays null instead of the
        /// enum's default value.
        /// </summary>
        public SubstanceTypeEnum? SubstanceType { get; set; }
    }
}
