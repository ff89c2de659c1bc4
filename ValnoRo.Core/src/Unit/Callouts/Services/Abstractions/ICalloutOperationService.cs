/*
 * Declares async operations on a callout given by its string id, each returning a TryResult of
 * string: updating its services, removing an order, closing it with a PaymentType, and adding an
 * order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using welbeTra.Core.Units.Payments.Models;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Autocomplete.Models;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    public interface ICalloutOperationService
    {
        Task<TryResult<string>> UpdateCalloutServices(string calloutId, List<CalloutServiceAutocompleteItem> calloutServices);
        Task<TryResult<string>> DeleteOrderFromCallout(string calloutId, string orderId);
        Task<TryResult<string>> CloseCallout(string calloutId, PaymentType paymentType);

        /// <summary>
        /// The Save and Proceed variants take the same arguments: the order, its services,
        /// preanalytic tubes and questions, a previous price as a double, and the target callout
        /// id.
        /// </summary>
        Task<TryResult<string>> SaveAddOrderToCallout(Order order, List<OrderServicePOCO> orderServices, List<PreanalyticTube> preanalyticsTubes, List<PreanalyticQuestion> preanalyticsQuestions, double prevPrice, string calloutId);
        Task<TryResult<string>> ProceedAddOrderToCallout(Order order, List<OrderServicePOCO> orderServices, List<PreanalyticTube> preanalyticsTubes, List<PreanalyticQuestion> preanalyticsQuestions, double prevPrice, string calloutId);
    }
}
