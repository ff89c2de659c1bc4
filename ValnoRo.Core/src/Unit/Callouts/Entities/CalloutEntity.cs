/*
 * SQLite row for one callout, filled from GetCallout or SetCallout by CalloutMapper.
 */
using System;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Callouts.Entities
{
    /// <summary>
    /// Rows go to the "Callouts" table; the address is kept only as AddressId, and links to orders
    /// are kept as separate CalloutOrders rows.
    /// </summary>
    [Table("Callouts")]
    public class CalloutEntity : Entity
    {
        public string Id { get; set; }

        public string DepartmentId { get; set; }

        public string CreatorId { get; set; }

        public string ResponsibleUserId { get; set; }

        public string CityId { get; set; }

        public CalloutStatusEnum Status { get; set; }

        public DateTime? SheduledDateTime { get; set; }

        public DateTime? CreationDateTime { get; set; }

        public DateTime? ExecutionDateTime { get; set; }

        public string AddressId { get; set; }

        public double OrdersTotalAmount { get; set; }

        public double ServicesTotalAmount { get; set; }

        public double TotalAmount { get; set; }

        /// <summary>
        /// Copied unchanged from the "updated" value of the source model.
        /// </summary>
        public long Updated { get; set; }
    }
}
