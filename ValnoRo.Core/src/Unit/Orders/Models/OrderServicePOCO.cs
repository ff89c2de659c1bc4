/*
 * Wraps one order service view as an item of a ranged collection and lets the user remove it from
 * the screen. Init copies the view's fields, Equals matches items by Id, and NeedUpdate always
 * answers false, so an item already present is never refreshed from a newer view with the same Id.
 * The remove command does not change the item itself; it publishes a message through the MvvmCross
 * messenger for whatever handles removals.
 */
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Common.Models.Messages;
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Unit.Orders.Models
{
    public class OrderServicePOCO : RangedCollectionPOCO<OrderServiceView>
    {
        /// <summary>
        /// MaterialIds and Questions are not set here and keep whatever the caller assigns.
        /// </summary>
        public override void Init(OrderServiceView orderService)
        {
            Id = orderService.Id;
            OrderId = orderService.OrderId;
            ServiceId = orderService.ServiceId;
            Code = orderService.Code;
            Name = orderService.Name;
            Price = orderService.Price;
            Amount = orderService.Amount;
            DiscountAmount = orderService.DiscountAmount;
            WorkingDays = orderService.WorkingDays;
            IsRefunded = orderService.IsRefunded;
            OrderRefundId = orderService.OrderRefundId;
            IsDiscountAllowed = orderService.IsDiscountAllowed;
            Plu = orderService.Plu;
        }
        public override bool NeedUpdate(OrderServiceView orderService)
            => false;

        public override bool Equals(OrderServiceView orderService)
            => orderService.Id == Id;
        
        public override string Id { get; set; }

        public string OrderId { get; set; }

        public string ServiceId { get; set; }
        
        public string Code { get; set; }
        
        public string Name { get; set; }
        
        public double Price { get; set; }

        public double Amount { get; set; }
        
        public double DiscountAmount { get; set; }
        
        public int WorkingDays { get; set; }
        
        public bool IsRefunded { get; set; }
        
        public string OrderRefundId { get; set; }
        
        public bool IsDiscountAllowed { get; set; }

        public int Plu { get; set; }

        public void SetOrderId(string orderId)
        {
            OrderId = orderId;
        }

        private MvxAsyncCommand _removeOrderServiceCommand;

        /// <summary>
        /// Created on first read and cached in the field, so every binding gets the same command
        /// instance; the message carries this item as both sender and payload.
        /// </summary>
        public IMvxAsyncCommand RemoveOrderServiceCommand => _removeOrderServiceCommand = _removeOrderServiceCommand ?? new MvxAsyncCommand( async () =>
        {
            Mvx.Resolve<IMvxMessenger>().Publish(new RemoveOrderServiceMessage(this, this));
        });

        public List<string> MaterialIds { get; set; }

        public bool Questions { get; set; }
    }
}
