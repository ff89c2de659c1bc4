/*
 * Flat row for one callout: its status, creation and scheduled times, the order, service and total
 * amounts kept as separate values, and the address text with building name, number and comment.
 */
using System;
using ValnoRo.Core.Unit.Callouts.Enums;

namespace ValnoRo.Core.Unit.Callouts.DbViews
{
    public class OpenCalloutView
    {
        public string Id { get; set; }

        public DateTime? CreationDateTime { get; set; }

        public CalloutStatusEnum Status { get; set; }

        public DateTime? SheduledDateTime { get; set; }

        public double OrdersTotalAmount { get; set; }

        public double ServicesTotalAmount { get; set; }

        public double TotalAmount { get; set; }

        public string Address { get; set; }

        public string BuildingName { get; set; }

        public string BuildingNumber { get; set; }

        public string AddressComment { get; set; }
    }
}
