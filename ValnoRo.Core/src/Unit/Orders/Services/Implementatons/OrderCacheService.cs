/*
 * Reads order views from the local database through the shared query wrapper, using three
 * parameterized SQL strings. Each '?' is bound to the one id argument. The column aliases must
 * match the property names on OrderView or FullOrderView for the rows to map. The list query
 * filters by callout, and the two single-order queries filter by order id and return the first
 * match.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using System.Linq;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    class OrderCacheService : IOrderCacheService
    {
        private readonly IDataContextService _dataContextService;

        public OrderCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }


        /// <summary>
        /// The WHERE on calloutOrder.CalloutId drops orders that have no callout link, so the left
        /// join acts like an inner join here. Patient columns come back null when the order has no
        /// matching patient.
        /// </summary>
        string ordersViewQuery = "select \n" +
"orders.Id as Id,\n" +
"orders.Status as Status,\n" +
"orders.CreationDateTime as CreationTime,\n" +
"patient.Id as PatientId,\n" +
"patient.LastName as PatientLastName,\n" +
"patient.Name as PatientName,\n" +
"patient.PaternalName as PatientPaternalName\n" +
"from Orders orders\n" +
"left join CalloutOrders calloutOrder on (calloutOrder.OrderId = orders.Id)\n" +
"left join Patients patient on (orders.PatientId = patient.Id)\n" +
"where calloutOrder.CalloutId = ?";

        /// <summary>
        /// Returns the orders linked to one callout. The result is an empty list when none match.
        /// </summary>
        public Task<System.Collections.Generic.List<OrderView>> GetOrderViews(string calloutId)
        {
            return _dataContextService.QueryWrapper.QueryAsync<OrderView>(ordersViewQuery, calloutId);
        }

        /// <summary>
        /// Same columns as the callout query, but it selects one order by id and does not join
        /// CalloutOrders.
        /// </summary>
        string orderViewQuery = "select \n" +
"orders.Id as Id,\n" +
"orders.Status as Status,\n" +
"orders.CreationDateTime as CreationTime,\n" +
"patient.Id as PatientId,\n" +
"patient.LastName as PatientLastName,\n" +
"patient.Name as PatientName,\n" +
"patient.PaternalName as PatientPaternalName\n" +
"from Orders orders\n" +
"left join Patients patient on (orders.PatientId = patient.Id)\n" +
"where orders.Id = ?";

        /// <summary>
        /// Returns null when no order has the given id.
        /// </summary>
        public async Task<OrderView> GetOrderView(string orderId)
        {
            return (await _dataContextService.QueryWrapper.QueryAsync<OrderView>(orderViewQuery, orderId)).FirstOrDefault();
        }

        /// <summary>
        /// Adds order, doctor and discount fields to the patient fields. Because of the left joins,
        /// doctor, discount and patient columns are null when those rows are missing.
        /// </summary>
        string fullOrderQuery = "Select \n" +
"orders.Id as Id,\n" +
"orders.WebCode as WebCode,\n" +
"orders.Status as Status,\n" +
"orders.Barcode as Barcode,\n" +
"orders.SubstanceType as SubstanceType,\n" +
"patient.Id as PatientId,\n" +
"patient.Name as PatientName,\n" +
"patient.LastName as PatientLastName,\n" +
"patient.PaternalName as PatientPaternalName,\n" +
"patient.Birthday as PatientBirthday,\n" +
"patient.Email as PatientEmail,\n" +
"doctor.Id as DoctorId,\n" +
"doctor.Name as DoctorName,\n" +
"doctor.LastName as DoctorLastName,\n" +
"doctor.PaternalName as DoctorPaternalName,\n" +
"discount.Id as DiscountId,\n" +
"discount.Name as DiscountName,\n" +
"orders.DiscountNumber as DiscountNumber,\n" +
"orders.Comment as Comment,\n" +
"orders.DiscountAmount as DiscountAmount,\n" +
"orders.Price as Price,\n" +
"orders.Amount as Amount,\n" +
"orders.CreationDateTime as CreationDateTime,\n" +
"orders.DepartmentId as DepartmentId,\n" +
"orders.ResponsibleUserId as ResponsibleUserId,\n" +
"orders.CreatorId as CreatorId,\n" +
"orders.OrderType as OrderType\n" +
"from Orders orders\n" +
"left join Patients patient on (orders.PatientId = patient.Id)\n" +
"left join Doctors doctor on (orders.DoctorId = doctor.Id)\n" +
"left join Discounts discount on (orders.DiscountId = discount.Id)\n" +
"where orders.Id = ?";

        /// <summary>
        /// Returns null when no order with this id exists.
        /// </summary>
        public async Task<FullOrderView> GetFullOrderView(string orderId)
        {
            return (await _dataContextService.QueryWrapper.QueryAsync<FullOrderView>(fullOrderQuery, orderId)).FirstOrDefault();
        }

    }
}
