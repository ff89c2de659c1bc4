/*
 * Short order row holding status and patient name parts. The creation time is a nullable DateTime
 * here, while FullOrderView keeps it as a long.
 */
using System;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.DbViews
{
    public class OrderView
    {
        public string Id { get; set; }

        public OrderStatus Status { get; set; }

        public string PatientId { get; set; }

        public string PatientLastName { get; set; }

        public string PatientName { get; set; }

        public string PatientPaternalName { get; set; }

        public DateTime? CreationTime { get; set; }
    }
}
