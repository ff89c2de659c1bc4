/*
 * Holds a display copy of one order view as an item of a ranged collection. Init fills it from an
 * OrderView, Equals matches items by Id, and NeedUpdate tells whether a view with the same Id
 * carries a changed status, patient id or patient name part.
 */
using System;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.Enums;

namespace ValnoRo.Core.Unit.Orders.Models
{
    public class OrderPOCO : RangedCollectionPOCO<OrderView>
    {
        public override string Id { get; set; }
        public override void Init(OrderView orderView)
        {
            Id = orderView.Id;
            Status = orderView.Status;
            PatientId = orderView.PatientId;
            PatientLastName = orderView.PatientLastName;
            PatientName = orderView.PatientName;
            PatientPaternalName = orderView.PatientPaternalName;
            CreationTime = orderView.CreationTime;

            //This field must be set after all
            PatientFullName = $"{PatientLastName} {PatientName} {PatientPaternalName}";
        }

        public override bool NeedUpdate(OrderView orderView)
        {
            // CreationTime and the full name are not compared, so a change in creation time alone
            // does not flag an update.
            return Status != orderView.Status ||
                   PatientId != orderView.PatientId ||
                   PatientLastName != orderView.PatientLastName ||
                   PatientName != orderView.PatientName ||
                   orderView.PatientPaternalName != PatientPaternalName;
        }

        public override bool Equals(OrderView orderView)
        {
            return orderView.Id == Id;
        }

        public OrderStatus Status { get; set; }
        public string PatientId { get; set; }
        public string PatientLastName { get; set; }
        public string PatientName { get; set; }
        public string PatientPaternalName { get; set; }
        public DateTime? CreationTime { get; set; }
        public string PatientFullName { get; set; }
    }
}
