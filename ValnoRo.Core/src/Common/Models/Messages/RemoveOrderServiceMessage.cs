using MvvmCross.Plugin.Messenger;
using ValnoRo.Core.Unit.Orders.Models;

namespace ValnoRo.Core.Common.Models.Messages
{
    /// <summary>
    /// Asks the order screen to remove a service row from the order.
    /// </summary>
    public class RemoveOrderServiceMessage : MvxMessage
    {
        public OrderServicePOCO OrderService;

        public RemoveOrderServiceMessage(object sender, OrderServicePOCO orderService) : base(sender)
        {
            this.OrderService = orderService;
        }
    }
}
