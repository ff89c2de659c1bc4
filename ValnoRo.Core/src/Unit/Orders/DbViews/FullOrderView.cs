/*
 * Flat read model for one order. It joins the order's own columns with the patient, doctor and
 * discount names, so a caller needs no further lookups to show the order. Unlike OrderEntity, the
 * barcode and substance type can be null here. The creation time stays in the same long form that
 * OrderEntity stores.
 */
using System;
using ValnoRo.Core.Unit.Orders.Enums;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.DbViews
{
    public class FullOrderView
    {
        public string Id { get; set; }

        public string WebCode { get; set; }

        public OrderStatus Status { get; set; }

        /// <summary>
        /// Nullable, unlike OrderEntity.Barcode, so a row without a barcode value holds null rather
        /// than 0.
        /// </summary>
        public long? Barcode { get; set; }

        public string PatientId { get; set; }

        public string PatientLastName { get; set; }

        public string PatientName { get; set; }

        public string PatientPaternalName { get; set; }

        public DateTime? PatientBirthday { get; set; }

        public string PatientEmail { get; set; }

        public string DoctorId { get; set; }

        public string DoctorName { get; set; }

        public string DoctorLastName { get; set; }

        public string DoctorPaternalName { get; set; }

        public string DiscountId { get; set; }

        public string DiscountName { get; set; }

        public string DiscountNumber { get; set; }

        public string Comment { get; set; }

        public double DiscountAmount { get; set; }

        public double Price { get; set; }

        public double Amount { get; set; }

        /// <summary>
        /// Same long value as OrderEntity.CreationDateTime, not the DateTime? used by
        /// OrderView.CreationTime.
        /// </summary>
        public long CreationDateTime { get; set; }

        public string CreatorId { get; set; }

        public string DepartmentId { get; set; }

        public string ResponsibleUserId { get; set; }

        public SubstanceTypeEnum? SubstanceType { get; set; }

        public OrderTypes OrderType { get; set; }
    }
}
