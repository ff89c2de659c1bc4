/*
 * Shows one callout's details (header fields, money totals, an orders list and a services list)
 * and offers commands to open, create or delete orders, edit services and go to payment. Prepare
 * must run before Initialize, because it stores the callout id that every cache lookup, hub filter
 * and navigation parameter uses. Initialize fills the properties from the callout, order and
 * service caches. After that, notification hub events keep the totals and the orders list current,
 * filtered by the same id. Commands check Status and the loaded orders before acting, and
 * OnDestroy detaches the hub handlers that the constructor attached.
 */
using ValnoRo.Core.Common.Collections;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models.ViewModelParameters;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Orders.Comparers;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Services.Comparers;
using ValnoRo.Core.Unit.Services.Models;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.ViewModels.Autocompletes;
using ValnoRo.Core.ViewModels.Payment;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Autocomplete.AutocompleteParameters;
using ValnoRo.Core.Common.Enums;
using MvvmCross.Plugin.Messenger;

namespace ValnoRo.Core.ViewModels.CallOut
{
    public class CallOutInfoViewModel : BaseViewModel
    {
        #region Properties & constructor


        /// <summary>
        /// Services injected through the constructor; the notification hub is also the source of
        /// the live total and order events handled below.
        /// </summary>
        private readonly IProfileService _profileService;
        private readonly ICalloutCacheService _calloutCacheService;
        private readonly IOrderCacheService _orderCacheService;
        private readonly IServiceCacheService _serviceCacheService;
        private readonly INotificationHubService _notificationHubService;
        private readonly ICalloutOperationService _calloutOperationService;

        /// <summary>
        /// Set only in Prepare, and null when the parameter or its IdParameter is missing; every
        /// cache query, event filter and outgoing navigation parameter uses this value.
        /// </summary>
        string _calloutId;

        public override string Title => GetText("CalloutString");

        private string _name;

        private string _creationTime;
        private CalloutStatusEnum _status;

        private string _scheduledTime;

        private string _address;

        private string _buildingName;

        private string _addressComment;

        private double _ordersTotalAmount;

        private double _servicesTotalAmount;

        private double _totalAmount;

        /// <summary>
        /// Built in Initialize from cached OrderView rows with OrdersComparer, or started by
        /// OrderUpdated when a hub event arrives first; null until one of those runs.
        /// </summary>
        private RangedCollection<OrderPOCO, OrderView> _ordersItemsSource;

        /// <summary>
        /// Rebuilt as a whole by InitCalloutServices, both on first load and after a successful
        /// service edit.
        /// </summary>
        private RangedCollection<ServicePOCO, Unit.Services.DbViews.ServiceView> _calloutServicesItemsSource;

        /// <summary>
        /// Backing fields for the command properties; each command is created on first access and
        /// then reused.
        /// </summary>
        private MvxAsyncCommand<OrderPOCO> _showOpenOrderCommand;
        private MvxAsyncCommand _createNewOrderCommand;
        private MvxAsyncCommand _editServicesCommand;
        private MvxAsyncCommand _placementCommand;
        private MvxAsyncCommand<OrderPOCO> _deletePatientCommand;

        public CallOutInfoViewModel(
            IProfileService profileService, 
            ICalloutCacheService calloutCacheService, 
            IOrderCacheService orderCacheService,
            IServiceCacheService serviceCacheService,
            INotificationHubService notificationHubService,
            ICalloutOperationService calloutOperationService)
        {
            _profileService = profileService;
            _calloutCacheService = calloutCacheService;
            _orderCacheService = orderCacheService;
            _serviceCacheService = serviceCacheService;
            _notificationHubService = notificationHubService;
            // The handlers compare against _calloutId, which stays null until Prepare runs, so
            // events received before then are checked against null.
            _notificationHubService.OnCalloutSumUpdated += CalloutSumUpdated;
            _notificationHubService.OnOrderUpdated += OrderUpdated;
            _calloutOperationService = calloutOperationService;
        }

        /// <summary>
        /// An order pushed by the hub is merged in only when it belongs to this visit.
        /// </summary>
        private async void OrderUpdated(object sender, OrderView orderView)
        {
            // Re-reads the cached orders for this callout and looks for the pushed Id among them.
            // A pushed order that is not in the cache for this callout is ignored.
            if (!(await _orderCacheService.GetOrderViews(_calloutId)).Any(x => x.Id == orderView?.Id)) return;
            // If Initialize has not built the list yet, a new collection is started with only this
            // order; otherwise a one-element array is handed to HandleRange to merge it.
            if(OrdersItemsSource == null)
            {
                OrdersItemsSource = new RangedCollection<OrderPOCO, OrderView>(new List<OrderView> { orderView }, OrdersComparer.Instance);
            }
            else
            {
                OrdersItemsSource.HandleRange(new OrderView[] { orderView });
            }
        }

        /// <summary>
        /// Replaces all three totals at once from the pushed sum; the sum's CalloutServicesAmount
        /// feeds ServicesTotalAmount. Sums for other callouts are dropped.
        /// </summary>
        private void CalloutSumUpdated(object sender, CalloutSum calloutSum)
        {
            if(calloutSum.CalloutId != _calloutId)
            {
                return;
            }

            OrdersTotalAmount = calloutSum.OrdersTotalAmount;
            ServicesTotalAmount = calloutSum.CalloutServicesAmount;
            TotalAmount = calloutSum.TotalAmount;
        }

        #endregion

        #region Override_methods

        public override void Prepare(ViewModelParameter parameter)
        {
            base.Prepare(parameter);
            // A null parameter or an empty deserialization leaves _calloutId null instead of
            // throwing.
            _calloutId = parameter?.Deserialize<IdParameter>()?.Id;            
        }

        public override async Task Initialize()
        {
            // The whole load, header, orders and services, runs as one delegate passed to the
            // wrapper, so the header fields are set before the orders and services are fetched.
            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                var profile = _profileService.Profile;

                // The name comes from the signed-in user's profile, not from the callout. A null
                // part becomes an empty string in concatenation, so LastName "L", Name "N" and a
                // null PaternalName give "L N ".
                Name = profile.LastName + " " + profile.Name + " " + profile.PaternalName;

                var calloutView = await _calloutCacheService.GetCallout(_calloutId);

                // With no cached callout the delegate ends here, leaving every field unset and
                // both item sources null.
                if (calloutView == null) return;

                // The pattern is a two-digit day, month and four-digit year, then hours and
                // minutes separated by a dot. A null date gives a null string.
                CreationTime = calloutView.CreationDateTime?.ToString("dd.MM.yyyy HH.mm");
                Status = calloutView.Status;
                ScheduledTime = calloutView.SheduledDateTime?.ToString("dd.MM.yyyy HH.mm");
                // The building number is appended after a comma only when it is non-empty: Address
                // "Main St" with number "12" gives "Main St, 12". A null Address with number "12"
                // gives ", 12", and with no number it gives "".
                Address = (!string.IsNullOrEmpty(calloutView.BuildingNumber))
                    ? calloutView.Address + ", " + calloutView.BuildingNumber
                    : calloutView.Address ?? "";
                BuildingName = calloutView.BuildingName ?? "";
                AddressComment = calloutView.AddressComment;
                OrdersTotalAmount = calloutView.OrdersTotalAmount;
                ServicesTotalAmount = calloutView.ServicesTotalAmount;
                TotalAmount = calloutView.TotalAmount;

                // Uses the same cache query that OrderUpdated uses later to decide whether a
                // pushed order belongs here.
                var ordersViews = await _orderCacheService.GetOrderViews(_calloutId);

                OrdersItemsSource = new RangedCollection<OrderPOCO, OrderView>(ordersViews, OrdersComparer.Instance);
                await InitCalloutServices();
            });
        }

        /// <summary>
        /// Called at the end of Initialize and again by EditServicesCommand after a confirmed edit;
        /// each call replaces the whole collection.
        /// </summary>
        private async Task InitCalloutServices()
        {
            var calloutServices = await _serviceCacheService.GetCalloutServices(_calloutId);

            CalloutServicesItemsSource = new RangedCollection<ServicePOCO, Unit.Services.DbViews.ServiceView>(calloutServices, ServicesComparer.Instance);
        }

        #endregion


        #region Fields

        /// <summary>
        /// Each setter goes through SetProperty, which raises a change notification only when the
        /// new value differs from the stored one.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string CreationTime
        {
            get => _creationTime;
            set => SetProperty(ref _creationTime, value);
        }

        public CalloutStatusEnum Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public string ScheduledTime
        {
            get => _scheduledTime;
            set => SetProperty(ref _scheduledTime, value);
        }

        public string Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        public string BuildingName
        {
            get => _buildingName;
            set => SetProperty(ref _buildingName, value);
        }

        public string AddressComment
        {
            get => _addressComment;
            set => SetProperty(ref _addressComment, value);
        }

        /// <summary>
        /// OrdersTotalAmount, ServicesTotalAmount and TotalAmount are set first from the cached
        /// callout and then overwritten by each matching hub sum.
        /// </summary>
        public double OrdersTotalAmount
        {
            get => _ordersTotalAmount;
            set => SetProperty(ref _ordersTotalAmount, value);
        }

        public double ServicesTotalAmount
        {
            get => _servicesTotalAmount;
            set => SetProperty(ref _servicesTotalAmount, value);
        }

        public double TotalAmount
        {
            get => _totalAmount;
            set => SetProperty(ref _totalAmount, value);
        }

        /// <summary>
        /// Either null or a collection. Callers that read it use null-conditional access, except
        /// DeletePatientCommand.
        /// </summary>
        public RangedCollection<OrderPOCO, OrderView> OrdersItemsSource
        {
            get => _ordersItemsSource;
            set => SetProperty(ref _ordersItemsSource, value);
        }

        public RangedCollection<ServicePOCO, Unit.Services.DbViews.ServiceView> CalloutServicesItemsSource
        {
            get => _calloutServicesItemsSource;
            set => SetProperty(ref _calloutServicesItemsSource, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Opens an existing order in update mode with its Id and this callout's id. No Status
        /// check is made, so orders of a finished callout can still be opened.
        /// </summary>
        public IMvxAsyncCommand<OrderPOCO> ShowOpenOrderCommand => _showOpenOrderCommand ??
                                                                   (_showOpenOrderCommand =
                                                                       new MvxAsyncCommand<OrderPOCO>(
                                                                           item => NavigationService.Navigate<
                                                                               OrderInfoViewModel,
                                                                               ViewModelParameter>(
                                                                               new ViewModelParameter(
                                                                                   new CalloutOrderParameter
                                                                                   {
                                                                                       Operation = Operation.Update,
                                                                                       Id = item.Id,
                                                                                       CalloutId = _calloutId
                                                                                   }))));

        public IMvxAsyncCommand CreateNewOrderCommand => _createNewOrderCommand ?? (_createNewOrderCommand =
                                                             new MvxAsyncCommand(async () =>
                                                             {
                                                                 // A finished callout shows an alert and stops. Every
                                                                 // other status goes on to the create screen.
                                                                 if (Status == CalloutStatusEnum.Finished)
                                                                 {
                                                                     await AsyncAlertFromResources(
                                                                         "CannotAddOrderToFinishedCallout");
                                                                     return;
                                                                 }

                                                                 await NavigationService
                                                                     .Navigate<OrderInfoViewModel,
                                                                         ViewModelParameter>(
                                                                         new ViewModelParameter(
                                                                             new CalloutOrderParameter
                                                                             {
                                                                                 Operation = Operation.Create,                                                                                 
                                                                                 CalloutId = _calloutId
                                                                             }));
                                                             }));

        public IMvxAsyncCommand EditServicesCommand => _editServicesCommand ?? (_editServicesCommand =
                                                           new MvxAsyncCommand(async () =>
                                                           {
                                                               // Same guard as order creation: services of a
                                                               // finished callout cannot be edited.
                                                               if (Status == CalloutStatusEnum.Finished)
                                                               {
                                                                   await AsyncAlertFromResources(
                                                                       "CannotEditServicesOnFinishedCallout");
                                                                   return;
                                                               }

                                                               var parameter = new AutocompleteCalloutServicesParameter
                                                               {
                                                                   CalloutId = _calloutId,
                                                                   CalloutServiceIds = CalloutServicesItemsSource?.Select(x => x.Id).ToList()
                                                               };
                                                               // The screen's result is read as a bool; a missing
                                                               // result gives null through the null-conditional
                                                               // call.
                                                               var result = (await NavigationService.Navigate<
                                                                   AutocompleteCalloutServicesViewModel,
                                                                   ViewModelParameter, ViewModelResult>(
                                                                   new ViewModelParameter(parameter)))?.Deserialize<bool>();

                                                               // Only an explicit true reloads the services. A null
                                                               // result, as when the screen returns nothing, or a
                                                               // false result leaves the list as it is.
                                                               if (result == null) return;
                                                               if (!result.Value) return;

                                                               await InitCalloutServices();
                                                           }));

        /// <summary>
        /// Detaches both handlers attached in the constructor, so the hub stops calling into this
        /// instance after destruction.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            _notificationHubService.OnCalloutSumUpdated -= CalloutSumUpdated;
            _notificationHubService.OnOrderUpdated -= OrderUpdated;
        }

        /// <summary>
        /// Payment is blocked while any order is below DeliveredToLab in the enum order. A list
        /// never built blocks nothing.
        /// </summary>
        public IMvxAsyncCommand PlacementCommand => _placementCommand ?? (_placementCommand =
                                                        new MvxAsyncCommand(async () =>
                                                        {
                                                            if(OrdersItemsSource?.FirstOrDefault(x=>x.Status < OrderStatus.DeliveredToLab) != null)
                                                            {
                                                                await AsyncAlertFromResources("NotAllOrdersProceeded");
                                                                return;
                                                            }

                                                            // Passes the _totalAmount field, which holds the
                                                            // latest hub sum if one has arrived, or otherwise
                                                            // the total loaded in Initialize.
                                                            await NavigationService
                                                                .Navigate<PaymentsMethodViewModel,
                                                                    ViewModelParameter>(
                                                                    new ViewModelParameter(
                                                                        new PaymentMethodViewModelParameter(_calloutId, _totalAmount)));
                                                        }));

        public IMvxAsyncCommand<OrderPOCO> DeletePatientCommand => _deletePatientCommand ?? (_deletePatientCommand =
                                                                       new MvxAsyncCommand<OrderPOCO>(async item =>
                                                                       {
                                                                           // The user confirms before any check is made, so the
                                                                           // null and status checks below run only after a
                                                                           // "yes".
                                                                           var confirmed =
                                                                               await UserInteractionService
                                                                                   .ConfirmAsync(
                                                                                       GetText("RemoveOrderString"), "",
                                                                                       GetText("YesString"),
                                                                                       GetText("NotString"), true);

                                                                           if (!confirmed) return;

                                                                           if (item == null) return;

                                                                           // Orders at or above DeliveredToLab in the enum
                                                                           // order cannot be removed; this is the same boundary
                                                                           // that PlacementCommand uses to allow payment.
                                                                           if (item.Status >= OrderStatus.DeliveredToLab)
                                                                           {
                                                                               await AsyncAlertFromResources(
                                                                                   "CannotDeleteProceededOrder");
                                                                               return;
                                                                           }

                                                                           // The deletion goes through the operation service
                                                                           // first; the local list is touched only when the
                                                                           // service reports success.
                                                                           var result =
                                                                               await _calloutOperationService
                                                                                   .DeleteOrderFromCallout(
                                                                                       _calloutId, item.Id);

                                                                           // On failure, result.Result is used as the resource
                                                                           // key for the alert text, and the list is left
                                                                           // unchanged.
                                                                           if (!result.OperationSucceeded)
                                                                           {
                                                                               await AsyncAlertFromResources(
                                                                                   result.Result);
                                                                               return;
                                                                           }                                                                           

                                                                           // Removes the item locally without reloading from
                                                                           // the cache, so the list shown reflects the deletion
                                                                           // right away.
                                                                           OrdersItemsSource.Remove(item);
                                                                       }));

        #endregion
    }
}
