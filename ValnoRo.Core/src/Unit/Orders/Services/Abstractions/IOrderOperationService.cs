/*
 * Order operations: save, proceed, delete, repeat, and fix the barcode.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IOrderOperationService
    {
        /// <summary>
        /// Save and proceed take the same inputs: the order, its services, preanalytic tubes and
        /// questions, and a previous price as a double.
        /// </summary>
        Task SaveOrder(Order order, List<OrderServicePOCO> orderServices, List<PreanalyticTube> preanalyticsTubes, List<PreanalyticQuestion> preanalyticsQuestions, double prevPrice);
        /// <summary>
        /// Takes only the order and the previous price, with no services, tubes or questions.
        /// </summary>
        Task SaveOrderToDb(Order order, double prevPrice);

        Task DeleteOrder(string orderId);

        Task ProceedOrder(Order order, List<OrderServicePOCO> orderServices, List<PreanalyticTube> preanalyticsTubes, List<PreanalyticQuestion> preanalyticsQuestions, double prevPrice);

        /// <summary>
        /// Repeat starts from a stored OrderEntity rather than an Order model.
        /// </summary>
        Task RepeatOrder(OrderEntity orderEntity, List<OrderServicePOCO> orderServices);

        Task FixOrderBarcode(Order order);
    }
}
