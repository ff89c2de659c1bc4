/*
 * Drives the screen that creates or edits one order inside a callout. Prepare reads the operation,
 * order id and callout id. Initialize then either picks the default substance type for a new order
 * or loads the saved order, its services, components, materials, discount and stored preanalytics
 * from local caches. Services added through autocomplete pass component-overlap checks, take
 * discounts from the current discount complex and bring their materials, and every service change
 * recalculates totals and refetches preanalytics, with a reset counter that drops stale replies.
 * Save and Proceed build an Order from the bound fields, pass it with services, tubes and
 * questions to the callout or order operation service, and close the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ValnoRo.Core.Common.Collections;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Common.Models.Messages;
using ValnoRo.Core.Common.Models.UserInteraction;
using ValnoRo.Core.Common.Models.ViewModelParameters;
using ValnoRo.Core.Helpers;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Autocomplete.Enums;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Discounts.DbViews;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.Doctors.Entities;
using ValnoRo.Core.Unit.Doctors.Mappers;
using ValnoRo.Core.Unit.Doctors.Models;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Materials;
using ValnoRo.Core.Unit.Materials.DbViews;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;
using ValnoRo.Core.Unit.Orders.API.Abstractions;
using ValnoRo.Core.Unit.Orders.Comparers;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.Enums;
using ValnoRo.Core.Unit.Orders.Mappers;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Mappers;
using ValnoRo.Core.Unit.Patients.Models;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using ValnoRo.Core.Unit.Services.DbViews;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.ViewModels.Autocompletes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.ViewModels.CallOut
{
    /// <summary>
    /// Bound state for one order: the public properties feed the view, and the private fields
    /// further down hold the component, discount and preanalytics bookkeeping that the add, remove
    /// and save paths depend on.
    /// </summary>
    public class OrderInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Cache services read locally stored orders, services, materials, components, discounts,
        /// tubes and questions. The orders API service fetches preanalytics from the server, and
        /// the operation services persist the order.
        /// </summary>
        private readonly IOrderCacheService _orderCacheService;
        private readonly IOrderServiceCacheService _orderServiceCacheService;
        private readonly IMaterialsCacheService _materialsCacheService;
        private readonly IDiscountCounterService _discountCounterService;
        private readonly IDiscountServiceCacheService _discountServiceCacheService;
        private readonly IServiceComponentCacheService _serviceComponentCacheService;
        private readonly IOrderOperationService _orderOperationService;
        private readonly IProfileService _profileService;
        private readonly ICalloutOperationService _calloutOperationService;
        private readonly IWebAccessCodeService _webAccessCodeService;
        private readonly IOrdersApiService _ordersApiService;
        private readonly IOrderTubeCacheService _orderTubeCacheService;
        private readonly IOrderQuestionCacheService _orderQuestionCacheService;
        private readonly IDiscountCacheService _discountCacheService;

        public OrderInfoViewModel(IOrderCacheService orderCacheService, IOrderServiceCacheService orderServiceCacheService, 
            IMaterialsCacheService materialsCacheService, IDiscountCounterService discountCounterService,
            IDiscountServiceCacheService discountServiceCacheService, IServiceComponentCacheService serviceComponentCacheService, IDiscountCacheService discountCacheService,
            IOrderOperationService orderOperationService, IProfileService profileService, 
            ICalloutOperationService calloutOperationService, IWebAccessCodeService webAccessCodeService,
            IOrdersApiService ordersApiService, IOrderTubeCacheService orderTubeCacheService, IOrderQuestionCacheService orderQuestionCacheService)
        {
            _orderCacheService = orderCacheService;
            _orderServiceCacheService = orderServiceCacheService;
            _materialsCacheService = materialsCacheService;
            _discountCounterService = discountCounterService;
            _discountServiceCacheService = discountServiceCacheService;
            _serviceComponentCacheService = serviceComponentCacheService;
            _discountCacheService = discountCacheService;
            _orderOperationService = orderOperationService;
            _profileService = profileService;
            _calloutOperationService = calloutOperationService;
            _webAccessCodeService = webAccessCodeService;
            _ordersApiService = ordersApiService;
            _orderTubeCacheService = orderTubeCacheService;
            _orderQuestionCacheService = orderQuestionCacheService;

            // MvvmCross messenger subscriptions stay alive only while their token is referenced,
            // so the token is kept in Subscriptions. Each RemoveOrderServiceMessage is routed to
            // RemoveOrderService.
            Subscriptions.Add(Messenger.Subscribe<RemoveOrderServiceMessage>((msg) => RemoveOrderService(msg.OrderService)));
        }

        #region Properties

        public override string Title => GetText("OrderString");

        /// <summary>
        /// Saved order loaded by Initialize; stays null for a new order, and GetOrder and the save
        /// paths then fall back to profile values, the current time and zero price.
        /// </summary>
        public FullOrderView FullOrder { get; set; }

        public string WebCode
        {
            get => _webCode;
            set => SetProperty(ref _webCode, value);
        }

        public OrderStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public string Barcode
        {
            get => _barcode;
            set => SetProperty(ref _barcode, value);
        }

        /// <summary>
        /// Private because only this class sets it (Initialize, SelectPatientCommand,
        /// EditPatientCommand); CheckOrderBeforeProceed refuses to proceed while it is empty.
        /// </summary>
        private string PatientId { get; set; }
        public string PatientName
        {
            get => _patientName;
            set => SetProperty(ref _patientName, value);
        }

        public string PatientBirthday
        {
            get => _patientBirthday;
            set => SetProperty(ref _patientBirthday, value);
        }

        public string PatientEmail
        {
            get => _patientEmail;
            set => SetProperty(ref _patientEmail, value);
        }

        public string DoctorId
        {
            get => _doctorId;
            set => SetProperty(ref _doctorId, value);
        }

        public string DoctorName
        {
            get => _doctorName;
            set => SetProperty(ref _doctorName, value);
        }

        /// <summary>
        /// Id written into the saved Order; set from the stored order, the SelectedDiscount setter
        /// or SelectDiscountCommand.
        /// </summary>
        private string DiscountId { get; set; }

        public string Discount
        {
            get => _discount;
            set => SetProperty(ref _discount, value);
        }

        public string DiscountNumber
        {
            get => _discountNumber;
            set => SetProperty(ref _discountNumber, value);
        }

        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }

        /// <summary>
        /// Sum of service prices rounded to two decimals by RecalculateAmounts; after Initialize it
        /// holds the stored order price until a service or discount change recomputes it.
        /// </summary>
        public double ServicesTotalAmount
        {
            get => _servicesTotalAmount;
            set => SetProperty(ref _servicesTotalAmount, value);
        }

        public double DiscountAmount
        {
            get => _discountAmount;
            set => SetProperty(ref _discountAmount, value);
        }

        /// <summary>
        /// Services total minus discount amount, each already rounded: prices 100.456 and 50 give
        /// 150.46, and with a 10 discount the total is 140.46.
        /// </summary>
        public double TotalAmount
        {
            get => _totalAmount;
            set => SetProperty(ref _totalAmount, value);
        }

        public SubstanceType SelectedSubstanceType 
        { 
            get => _selectedSubstanceType; 
            set => SetProperty(ref _selectedSubstanceType, value); 
        }

        /// <summary>
        /// Four fixed options built in the field initializer; the substance commands and Initialize
        /// look an entry up by Type, so a type not in the list yields null.
        /// </summary>
        public List<SubstanceType> SubstanceItemsSource
        {
            get => _substanceItemsSource;
            set => SetProperty(ref _substanceItemsSource, value);
        }

        /// <summary>
        /// Goes NotLoaded, then Loading, then Loaded or Error; LoadPreanalytics starts a request
        /// from any state except Loading and Loaded, and ResetPreanalytics sets it back to
        /// NotLoaded.
        /// </summary>
        public PreanalyticsLoadingState PreanalyticsLoadingState
        {
            get => _preanalyticsLoadingState;
            set => SetProperty(ref _preanalyticsLoadingState, value);
        }

        /// <summary>
        /// Replaced wholesale by Initialize and RecalculateOrderServices, and changed in place by
        /// add, remove and clear; each service item carries the MaterialIds it brought into the
        /// order.
        /// </summary>
        public RangedCollection<OrderServicePOCO, OrderServiceView> ServicesItemsSource
        {
            get => _servicesItemsSource;
            set => SetProperty(ref _servicesItemsSource, value);
        }

        /// <summary>
        /// Holds one entry per material id even when several services use it;
        /// CheckAndRemoveMaterials keeps an entry while any remaining service still lists its id.
        /// </summary>
        public MvxObservableCollection<ServiceMaterialView> MaterialsItemsSource 
        { 
            get => _materialsItemsSource;
            set => SetProperty(ref _materialsItemsSource, value);
        }

        public List<PreanalyticTube> PreanalyticsTubesItemsSource
        {
            get => _preanalyticsTubesItemsSource;
            set => SetProperty(ref _preanalyticsTubesItemsSource, value);
        }

        /// <summary>
        /// Questions with InfoOnly set; GetQuestions puts them ahead of the answerable questions
        /// when the order is saved or proceeded.
        /// </summary>
        public List<PreanalyticQuestion> PreanalyticsInfoItemsSource
        {
            get => _preanalyticsInfoItemsSource;
            set => SetProperty(ref _preanalyticsInfoItemsSource, value);
        }

        /// <summary>
        /// Questions without InfoOnly; CheckOrderBeforeProceed asks for confirmation when any of
        /// them has an empty Answer.
        /// </summary>
        public List<PreanalyticQuestion> PreanalyticsQuestionsItemsSource
        {
            get => _preanalyticsQuestionsItemsSource;
            set => SetProperty(ref _preanalyticsQuestionsItemsSource, value);
        }

        /// <summary>
        /// True when the last stored or fetched question list was null or empty; ResetPreanalytics
        /// sets it back to true.
        /// </summary>
        public bool ShowQuestionsEmpty
        {
            get => _showQuestionsEmpty;
            set => SetProperty(ref _showQuestionsEmpty, value);
        }

        /// <summary>
        /// DiscountId follows the new value, and InitDiscount runs on every assignment, even when
        /// the same discount is set again. Because InitDiscount is async void, the discount complex
        /// and service recalculation finish after this setter has returned.
        /// </summary>
        public OrderDiscountView SelectedDiscount
        {
            get => _selectedDiscount;
            set
            {
                if (DiscountId != value?.Id)
                {
                    DiscountId = value?.Id;
                }
                InitDiscount(value);
                SetProperty(ref _selectedDiscount, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fetches tubes and questions for the current service codes, using the order's department
        /// or else the profile's. It does nothing with no services or while a load is running or
        /// done. The reset counter is captured before the request so the reply can be matched
        /// against later edits.
        /// </summary>
        public async Task LoadPreanalytics()
        {
            if (ServicesItemsSource == null || ServicesItemsSource.Count == 0)
            {
                return;
            }
            if (PreanalyticsLoadingState == PreanalyticsLoadingState.Loading || PreanalyticsLoadingState == PreanalyticsLoadingState.Loaded)
            {
                return;
            }
            PreanalyticsLoadingState = PreanalyticsLoadingState.Loading;
            var resets = _preanalyticsResets;
            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                var result = await _ordersApiService.GetPreanalytics(FullOrder?.DepartmentId ?? _profileService.Profile.DepartmentId, ServicesItemsSource.Select(x => x.Code).ToList());
                // The user may have edited services while this request was in flight;
                // ResetPreanalytics counts each reset, so a stale response is dropped here (even
                // when a newer request has set Loading again) instead of overwriting tubes and
                // questions for an older service list.
                if (resets != _preanalyticsResets)
                {
                    return;
                }
                // A failed call marks the state Error, which lets the next LoadPreanalytics call
                // try again.
                if (!result.OperationSucceeded)
                {
                    PreanalyticsLoadingState = PreanalyticsLoadingState.Error;
                    return;
                }
                // Only a request whose Loading state is still in place may write results.
                if (PreanalyticsLoadingState != PreanalyticsLoadingState.Loading)
                {
                    return;
                }
                PreanalyticsLoadingState = PreanalyticsLoadingState.Loaded;
                PreanalyticsTubesItemsSource = result.Result.Tubes;
                // Set before the change check, so it is updated even when the existing question
                // lists are kept.
                ShowQuestionsEmpty = result?.Result?.Questions == null || result.Result.Questions.Count == 0;
                // Compares question texts in any order; when the current lists hold the same texts
                // they stay as they are, along with any answers entered in them. A null comparison
                // result counts as a change.
                var anyChanges = !(GetQuestions()?.Select(x => x.Question).UnorderedEqual(result.Result?.Questions?.Select(x => x.Question)) ?? false);
                if (!anyChanges)
                {
                    return;
                }
                // The reply's questions are split by InfoOnly into the read-only list and the list
                // that takes answers.
                PreanalyticsInfoItemsSource = result.Result?.Questions?.Where(x => x.InfoOnly)?.ToList();
                PreanalyticsQuestionsItemsSource = result.Result?.Questions?.Where(x => !x.InfoOnly)?.ToList();
            });
            // If the wrapped call ended without setting Loaded or Error and no reset happened
            // meanwhile, the state becomes Error so it does not stay stuck in Loading and a later
            // call can retry.
            if (resets == _preanalyticsResets && PreanalyticsLoadingState == PreanalyticsLoadingState.Loading)
            {
                PreanalyticsLoadingState = PreanalyticsLoadingState.Error;
            }
        }

        /// <summary>
        /// Bumping the counter makes any request still in flight drop its reply. NotLoaded lets the
        /// next LoadPreanalytics call start at once, and the lists are cleared so stale tubes and
        /// questions never go out with the new service list.
        /// </summary>
        void ResetPreanalytics()
        {
            _preanalyticsResets++;
            PreanalyticsLoadingState = PreanalyticsLoadingState.NotLoaded;
            PreanalyticsTubesItemsSource = null;
            PreanalyticsInfoItemsSource = null;
            PreanalyticsQuestionsItemsSource = null;
            ShowQuestionsEmpty = true;
        }

        /// <summary>
        /// async void because it runs as a messenger handler. Repeat orders are skipped silently,
        /// while proceeded orders show an alert; after confirmation the service leaves the
        /// component records and the list, then materials, totals and preanalytics follow.
        /// </summary>
        async void RemoveOrderService(OrderServicePOCO orderService)
        {
            if (FullOrder != null && FullOrder.OrderType == OrderTypes.Repeat)
            {
                return;
            }
            if (Status >= OrderStatus.ProceededOrder)
            {
                await AsyncAlertFromResources("CannotRemoveServicesFromProceededOrder");
                return;
            }
            var answer = await UserInteractionService.ConfirmAsync(GetText("WarningAboutDeletingStudyString"), "", GetText("YesString"), GetText("CancelString"));
            if (!answer)
            {
                return;
            }

            // The component record must go too, or TryAddNewServiceToOrder would still report the
            // service as present. With no matching record, List.Remove receives null and just
            // returns false.
            _serviceComponents.Remove(_serviceComponents.FirstOrDefault(x => x.ServiceId == orderService.ServiceId));
            ServicesItemsSource?.Remove(orderService);

            // Runs after the service has left ServicesItemsSource, so the removed service's own
            // MaterialIds do not count as still in use.
            CheckAndRemoveMaterials(orderService);
            RecalculateAmounts();
            // The reset comes first because LoadPreanalytics returns early while the state is
            // Loaded.
            ResetPreanalytics();
            LoadPreanalytics();
        }

        /// <summary>
        /// An empty service list clears every material. Otherwise each material of the removed
        /// service is dropped only when no remaining service lists it: with A{m1,m2} and B{m2},
        /// removing A removes m1 and keeps m2.
        /// </summary>
        private void CheckAndRemoveMaterials(OrderServicePOCO orderService)
        {
            if (ServicesItemsSource == null || ServicesItemsSource.Count == 0)
            {
                MaterialsItemsSource?.Clear();
                return;
            }
            if (orderService.MaterialIds == null)
            {
                return;
            }

            foreach (var materialId in orderService.MaterialIds)
            {
                // Проверяем есть ли данный материал в других услугах
                if (ServicesItemsSource.Where(x => x.MaterialIds != null && x.MaterialIds.Count > 0).SelectMany(x => x.MaterialIds).FirstOrDefault(x => x == materialId) != null)
                {
                    continue;
                }

                var material = MaterialsItemsSource?.FirstOrDefault(x => x.Id == materialId);
                if (material != null)
                {
                    MaterialsItemsSource.Remove(material);
                }
            }
        }

        /// <summary>
        /// With no collection all three amounts are zero. Otherwise prices and per-service discount
        /// amounts, as set by the discount counter service, are summed and rounded separately, and
        /// the total is their difference.
        /// </summary>
        private void RecalculateAmounts()
        {
            if (ServicesItemsSource == null)
            {
                ServicesTotalAmount = 0;
                DiscountAmount = 0;
                TotalAmount = 0;
                return;
            }

            ServicesTotalAmount = Math.Round(ServicesItemsSource?.Sum(x => x.Price) ?? 0, 2);
            DiscountAmount = Math.Round(ServicesItemsSource?.Sum(x => x.DiscountAmount) ?? 0, 2);
            TotalAmount = ServicesTotalAmount - DiscountAmount;
        }

        /// <summary>
        /// Adds a service picked in autocomplete. TryAddNewServiceToOrder both checks overlaps and
        /// records the components, so it must come first. The new item gets its discount from the
        /// discount complex InitDiscount last built, along with its material ids; materials not yet
        /// shown are appended by id, and totals and preanalytics are refreshed.
        /// </summary>
        private async Task AddServiceToOrder(DepartmentOrderServiceMaterialView service)
        {
            if (!await TryAddNewServiceToOrder(service.Service))
            {
                return;
            }
            var orderService = service.Service.ToOrderServicePOCO();
            orderService = await _discountCounterService.CalculateOrderServiceDiscount(_discountComplex, orderService);

            var serviceMaterials = await _materialsCacheService.GetMaterialsForSavedOrder(new List<string> { orderService.ServiceId });
            orderService.MaterialIds = serviceMaterials.Select(x => x.Id).ToList();

            // Skips materials already shown so that one entry per id remains when two services
            // share a material.
            foreach (var material in serviceMaterials)
            {
                var existMaterial = MaterialsItemsSource.FirstOrDefault(x => x.Id == material.Id);
                if (existMaterial == null)
                {
                    MaterialsItemsSource.Add(material);
                }
            }

            ServicesItemsSource.Add(orderService);

            RecalculateAmounts();
            ResetPreanalytics();
            LoadPreanalytics();
        }

        /// <summary>
        /// Runs four checks in order, each showing an alert and returning false: the service is
        /// already in the order, it is a component of an ordered service, an ordered service is one
        /// of its components, or it shares a component with an ordered service. With panel P{X,Y}
        /// in the order, adding X fails the second check and adding Q{Y,Z} fails the fourth.
        /// </summary>
        private async Task<bool> TryAddNewServiceToOrder(DepartmentOrderServiceView service)
        {
            // Fetched before any check because the third and fourth checks compare against the
            // incoming service's components.
            var incomingServiceComponentsView = await _serviceComponentCacheService.GetServiceComponents(service.ServiceId);

            var serviceAlreadyContains = _serviceComponents.FirstOrDefault(x => x.ServiceId == service.ServiceId);
            if (serviceAlreadyContains != null)
            {
                await AsyncAlertFromResources(string.Format(Translator.GetText("ServiceAlreadyAddedToOrder"), service.Name));
                return false;
            }

            var existInComponents = _serviceComponents.FirstOrDefault(x => x.ComponentIds.Contains(service.ServiceId));
            if (existInComponents != null)
            {
                var containingService = ServicesItemsSource.FirstOrDefault(x => x.ServiceId == existInComponents.ServiceId);
                await AsyncAlertFromResources(string.Format(Translator.GetText("ServiceExistInComponent"), service.Name, containingService?.Name));
                return false;
            }

            var componentAlreadyInOrder = _serviceComponents.FirstOrDefault(x => incomingServiceComponentsView.ComponentIds.Contains(x.ServiceId));
            if (componentAlreadyInOrder != null)
            {
                var child = ServicesItemsSource.FirstOrDefault(x => x.ServiceId == componentAlreadyInOrder.ServiceId)?.Name;
                await AsyncAlertFromResources(string.Format(Translator.GetText("IsComponentAndAlreadyInOrder"), child, service.Name));
                return false;
            }

            var sameComponentExist = _serviceComponents.FirstOrDefault(x => x.ComponentIds.Any(y => incomingServiceComponentsView.ComponentIds.Contains(y)));
            if (sameComponentExist != null)
            {
                var sharingService = ServicesItemsSource.FirstOrDefault(x => x.ServiceId == sameComponentExist.ServiceId);
                await AsyncAlertFromResources(string.Format(Translator.GetText("ComponentContainsServicesString"), sharingService?.Name, service.Name));
                return false;
            }

            // Recorded only after all checks pass; later checks and RemoveOrderService rely on
            // this list matching the services in the order.
            _serviceComponents.Add(incomingServiceComponentsView);

            return true;
        }

        /// <summary>
        /// A null discount yields a complex with no discount and an empty service list. Otherwise
        /// the services covered by the discount are fetched and their ids stored with it. Either
        /// way every order service is then recalculated against the new complex.
        /// </summary>
        private async void InitDiscount(OrderDiscountView discount)
        {
            if (discount == null)
            {
                _discountComplex = new OrderComplexDiscount(null, new List<string>());
                RecalculateOrderServices();
                return;
            }
            var services = await _discountServiceCacheService.GetServicesForDiscount(discount.Id);
            var servicesIds = services.Select(x => x.Id).ToList();
            _discountComplex = new OrderComplexDiscount(discount, servicesIds);
            RecalculateOrderServices();
        }

        /// <summary>
        /// Recomputes discounts on a snapshot of the current services, then swaps in a new
        /// collection built from the result, which raises a property change for
        /// ServicesItemsSource, and updates the totals.
        /// </summary>
        private async void RecalculateOrderServices()
        {
            var orderServices = await _discountCounterService.CalculateOrderServicesDiscount(_discountComplex, _servicesItemsSource.ToList());
            ServicesItemsSource = new RangedCollection<OrderServicePOCO, OrderServiceView>(orderServices, OrderServicesComparer.Instance);
            RecalculateAmounts();
        }

        private MvxAsyncCommand _loadPreanalyticsCommand;
        /// <summary>
        /// One component view per service in the order, matched by ServiceId; Initialize,
        /// TryAddNewServiceToOrder, RemoveOrderService and ClearServiceCommand keep it in step with
        /// ServicesItemsSource.
        /// </summary>
        private List<ServiceComponentView> _serviceComponents = new List<ServiceComponentView>();
        /// <summary>
        /// Built once per view model with translated names; entries are looked up by Type rather
        /// than by position.
        /// </summary>
        private List<SubstanceType> _substanceItemsSource = new List<SubstanceType>
        {
            new SubstanceType { Type = SubstanceTypeEnum.DeoxygenatedBlood, Name = Translator.GetText("DeoxygenatedBloodString") },
            new SubstanceType { Type = SubstanceTypeEnum.CapillaryBlood, Name = Translator.GetText("CapillaryBloodString") },
            new SubstanceType { Type = SubstanceTypeEnum.Material, Name = Translator.GetText("MaterialString") },
            new SubstanceType { Type = SubstanceTypeEnum.Free, Name = Translator.GetText("FreeString") }
        };
        private MvxAsyncCommand _selectOrderSubstanceTypeCommand;
        private RangedCollection<OrderServicePOCO, OrderServiceView> _servicesItemsSource = new RangedCollection<OrderServicePOCO, OrderServiceView>(OrderServicesComparer.Instance);
        private MvxObservableCollection<ServiceMaterialView> _materialsItemsSource = new MvxObservableCollection<ServiceMaterialView>();
        private MvxCommand _deoxygenatedBloodCommand;
        private MvxCommand _capillaryBloodCommand;
        private MvxCommand _materialCommand;
        private MvxCommand _freeCommand;
        /// <summary>
        /// Null until InitDiscount first runs; each later SelectedDiscount assignment replaces it.
        /// </summary>
        private OrderComplexDiscount _discountComplex;
        /// <summary>
        /// Comes from the navigation parameter; for a new order it stays empty until Save or
        /// Proceed creates a GUID, and that id is reused on any later save.
        /// </summary>
        private string _orderId;
        /// <summary>
        /// Create sends Save and Proceed through the callout operation service and makes Initialize
        /// skip loading; any other value edits an existing order.
        /// </summary>
        private Operation _operation;
        private string _calloutId;
        private string _webCode;
        private OrderStatus _status;
        private string _barcode;
        private string _patientName;
        private string _patientBirthday;
        private string _patientEmail;
        private string _doctorId;
        private string _doctorName;
        private string _discount;
        private string _discountNumber;
        private string _comment;
        private double _servicesTotalAmount;
        private double _discountAmount;
        private double _totalAmount;
        private SubstanceType _selectedSubstanceType;
        private PreanalyticsLoadingState _preanalyticsLoadingState;
        /// <summary>
        /// Incremented by every ResetPreanalytics; LoadPreanalytics compares it with its captured
        /// value to spot replies for an older service list.
        /// </summary>
        private int _preanalyticsResets;
        private List<PreanalyticTube> _preanalyticsTubesItemsSource;
        private List<PreanalyticQuestion> _preanalyticsInfoItemsSource;
        private List<PreanalyticQuestion> _preanalyticsQuestionsItemsSource;
        private bool _showQuestionsEmpty;
        private OrderDiscountView _selectedDiscount;
        private MvxAsyncCommand _proceedCommand;
        private MvxAsyncCommand _saveCommand;
        private MvxAsyncCommand _clearServiceCommand;
        private MvxAsyncCommand _editPatientCommand;
        private MvxAsyncCommand _selectDoctorCommand;
        private MvxAsyncCommand _selectPatientCommand;
        private MvxAsyncCommand _addServiceCommand;
        private MvxAsyncCommand _selectDiscountCommand;

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the operation and ids read here are in
        /// place when Initialize runs.
        /// </summary>
        public override void Prepare(ViewModelParameter parameter)
        {
            base.Prepare(parameter);

            var orderParameter = parameter.Deserialize<CalloutOrderParameter>();
            _operation = orderParameter.Operation;
            _orderId = orderParameter.Id;
            _calloutId = orderParameter.CalloutId;
        }

        /// <summary>
        /// A new order only gets the default substance type and keeps its empty collections. An
        /// existing order is read from the caches inside the server wrapper, and a missing order
        /// leaves every field at its default.
        /// </summary>
        public override async Task Initialize()
        {
            if (_operation == Operation.Create)
            {
                SelectedSubstanceType = SubstanceItemsSource.FirstOrDefault(x => x.Type == SubstanceTypeEnum.DeoxygenatedBlood);
                return;
            }
            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                var order = await _orderCacheService.GetFullOrderView(_orderId);
                if (order == null)
                {
                    return;
                }
                FullOrder = order;
                WebCode = order.WebCode;
                Status = order.Status;
                // A stored barcode of 0 counts as none and is shown as an empty string.
                Barcode = order.Barcode == 0 ? string.Empty : $"{order.Barcode}";
                PatientId = order.PatientId;
                PatientName = $"{order.PatientLastName} {order.PatientName} {order.PatientPaternalName}";
                PatientBirthday = order.PatientBirthday?.ToString("dd.MM.yyyy");
                PatientEmail = order.PatientEmail;
                DoctorId = order.DoctorId;
                DoctorName = $"{order.DoctorLastName} {order.DoctorName} {order.DoctorPaternalName}";
                DiscountId = order.DiscountId;
                Discount = order.DiscountName;
                DiscountNumber = order.DiscountNumber;
                Comment = order.Comment;
                // Stored amounts are shown as saved; the discount recalculation started further
                // down replaces them once it completes.
                ServicesTotalAmount = order.Price;
                DiscountAmount = order.DiscountAmount;
                TotalAmount = order.Amount;
                // A missing substance type becomes the enum's default value, and the lookup yields
                // null when no option has that type.
                var orderSubstance = order.SubstanceType.GetValueOrDefault();
                SelectedSubstanceType = SubstanceItemsSource.FirstOrDefault(x => x.Type == orderSubstance);

                var orderServices = await _orderServiceCacheService.GetAllOrderServices(_orderId);
                // Component records for existing services are loaded so that add checks also cover
                // services saved earlier.
                var serviceComponents = await _serviceComponentCacheService.GetComponentsForServices(orderServices.Select(x => x.ServiceId).ToList());
                _serviceComponents = serviceComponents;

                ServicesItemsSource = new RangedCollection<OrderServicePOCO, OrderServiceView>(orderServices, OrderServicesComparer.Instance);

                var materials = await _materialsCacheService.GetMaterialsForSavedOrder(orderServices.Select(x => x.ServiceId).ToList());

                // Each service gets the ids of materials stored for its ServiceId; a material
                // shared by two services appears twice in materials and is deduplicated for
                // display by ServiceMaterialComparer.
                foreach (var orderServicePoco in ServicesItemsSource)
                {
                    orderServicePoco.MaterialIds = materials.Where(x => x.ServiceId == orderServicePoco.ServiceId).Select(x => x.Id).ToList();
                }

                var distinctMaterials = materials.Distinct(ServiceMaterialComparer.Instance);
                MaterialsItemsSource = new MvxObservableCollection<ServiceMaterialView>(distinctMaterials);

                // Assigning through the property runs InitDiscount, which recomputes service
                // discounts and replaces ServicesItemsSource.
                if (!string.IsNullOrEmpty(DiscountId))
                {
                    SelectedDiscount = await _discountCacheService.GetOrderDiscount(DiscountId);
                }
                var tubes = await _orderTubeCacheService.GetOrderTubes(order.Id);
                var questions = await _orderQuestionCacheService.GetOrderQuestions(order.Id);
                // With nothing stored, preanalytics are requested from the server; the call is
                // started without awaiting.
                if (tubes.Count == 0 && questions.Count == 0)
                {
                    ShowQuestionsEmpty = true;
                    LoadPreanalytics();
                    return;
                }
                // Stored tubes and questions are shown and the state set to Loaded, so
                // LoadPreanalytics leaves them alone until a service change resets them.
                PreanalyticsLoadingState = PreanalyticsLoadingState.Loaded;
                PreanalyticsTubesItemsSource = tubes.ToModels();
                ShowQuestionsEmpty = questions == null || questions.Count == 0;
                PreanalyticsInfoItemsSource = questions?.Where(x => x.InfoOnly).ToModels()?.ToList();
                PreanalyticsQuestionsItemsSource = questions?.Where(x => !x.InfoOnly).ToModels()?.ToList();
            });
        }
        #endregion

        #region Commands
        private IMvxAsyncCommand LoadPreanalyticsCommand => _loadPreanalyticsCommand ?? 
            (_loadPreanalyticsCommand = new MvxAsyncCommand(async () => { await LoadPreanalytics(); })); 

        /// <summary>
        /// Does nothing for repeat orders or orders at or past ProceededOrder. Otherwise it shows a
        /// selector whose four items each carry the command that sets the matching substance type,
        /// and the chosen item is handed to MakeChoose.
        /// </summary>
        public IMvxAsyncCommand SelectOrderSubstanceTypeCommand => _selectOrderSubstanceTypeCommand ?? 
            (_selectOrderSubstanceTypeCommand = new MvxAsyncCommand(async () =>
            {
                if (FullOrder != null && FullOrder.OrderType == OrderTypes.Repeat)
                {
                    return;
                }
                if (Status >= OrderStatus.ProceededOrder)
                {
                    return;
                }
                var items = new List<SelectorItem>
                {
                    new SelectorItem {Text = GetText("DeoxygenatedBloodString"), Id = 0, Command = DeoxygenatedBloodCommand},
                    new SelectorItem {Text = GetText("CapillaryBloodString"), Id = 1, Command = CapillaryBloodCommand},
                    new SelectorItem {Text = GetText("MaterialString"), Id = 2, Command = MaterialCommand},
                    new SelectorItem {Text = GetText("FreeString"), Id = 2, Command = FreeCommand}
                };
                UserInteractionService.Selector(items, selector => MakeChoose(selector, null), GetText("ChooseActionString"), GetText("CancelString"));
            }));

        /// <summary>
        /// Each substance command sets SelectedSubstanceType to the list entry of its type, so the
        /// view shows the same instance the list holds.
        /// </summary>
        private ICommand DeoxygenatedBloodCommand => _deoxygenatedBloodCommand ?? 
            (_deoxygenatedBloodCommand = new MvxCommand(() =>
            {
                SelectedSubstanceType = SubstanceItemsSource.FirstOrDefault(x => x.Type == SubstanceTypeEnum.DeoxygenatedBlood);
            }));

        private ICommand CapillaryBloodCommand => _capillaryBloodCommand ?? 
            (_capillaryBloodCommand = new MvxCommand(() =>
            {
                SelectedSubstanceType = SubstanceItemsSource.FirstOrDefault(x => x.Type == SubstanceTypeEnum.CapillaryBlood);
            }));

        private ICommand MaterialCommand => _materialCommand ?? 
            (_materialCommand = new MvxCommand(() =>
            {
                SelectedSubstanceType = SubstanceItemsSource.FirstOrDefault(x => x.Type == SubstanceTypeEnum.Material);
            }));

        private ICommand FreeCommand => _freeCommand ?? 
            (_freeCommand = new MvxCommand(() =>
            {
                SelectedSubstanceType = SubstanceItemsSource.FirstOrDefault(x => x.Type == SubstanceTypeEnum.Free);
            }));

        /// <summary>
        /// Orders at or past ProceededOrder are skipped unless their status is BarcodeFix. After
        /// validation and confirmation, an Order is built, with a web code made from the barcode
        /// when none exists. BarcodeFix only fixes the barcode; a new order goes through the
        /// callout service, which may return an error text, and an existing order goes through
        /// ProceedOrder.
        /// </summary>
        public IMvxAsyncCommand ProceedCommand => _proceedCommand ?? 
            (_proceedCommand = new MvxAsyncCommand(async () =>
            {
                await ServerCommandWrapperService.ServerCommandWrapperWithBusy(async () =>
                {
                    if (Status >= OrderStatus.ProceededOrder && Status != OrderStatus.BarcodeFix)
                    {
                        return;
                    }
                    if (!await CheckOrderBeforeProceed())
                    {
                        return;
                    }
                    var answer = await UserInteractionService.ConfirmAsync(GetText("SureToProceedOrderString"), "", GetText("YesString"), GetText("NotString"));
                    if (!answer)
                    {
                        return;
                    }
                    // The parse result can be ignored because CheckOrderBeforeProceed has already
                    // required a nonzero numeric barcode.
                    long.TryParse(Barcode, out var barcode);
                    if (string.IsNullOrEmpty(_orderId))
                    {
                        _orderId = Guid.NewGuid().ToString();
                    }
                    var order = GetOrder(barcode);
                    if (string.IsNullOrEmpty(order.WebCode))
                    {
                        order.WebCode = _webAccessCodeService.GetWebAccessCode(barcode);
                    }

                    if (Status == OrderStatus.BarcodeFix)
                    {
                        await _orderOperationService.FixOrderBarcode(order);
                        await NavigationService.Close(this);
                        return;
                    }

                    // Tubes are sent only when a load completed; in any other state null goes out
                    // instead of partial data.
                    var tubes = PreanalyticsLoadingState == PreanalyticsLoadingState.Loaded ? PreanalyticsTubesItemsSource : null;
                    var questions = GetQuestions();
                    if (_operation == Operation.Create)
                    {
                        var result = await _calloutOperationService.ProceedAddOrderToCallout(order, ServicesItemsSource.ToList(), tubes, questions, FullOrder?.Price ?? 0, _calloutId);
                        if (!result.OperationSucceeded)
                        {
                            // On failure the Result text is shown as the alert and the screen
                            // stays open.
                            await AsyncAlertFromResources(result.Result);
                            return;
                        }
                    }
                    else
                    {
                        await _orderOperationService.ProceedOrder(order, ServicesItemsSource.ToList(), tubes, questions, FullOrder?.Amount ?? 0);
                    }
                    await NavigationService.Close(this);
                });
            }));

        /// <summary>
        /// Merges read-only and answerable questions in that order. The clone keeps AddRange from
        /// growing PreanalyticsInfoItemsSource; when that list is null the answerable list itself
        /// is returned, and when both are null the result is null.
        /// </summary>
        private List<PreanalyticQuestion> GetQuestions()
        {
            var questions = PreanalyticsInfoItemsSource.Clone();
            if (questions == null)
            {
                questions = PreanalyticsQuestionsItemsSource;
            }
            else
            {
                if (PreanalyticsQuestionsItemsSource != null)
                {
                    questions.AddRange(PreanalyticsQuestionsItemsSource);
                }
            }
            return questions;
        }

        /// <summary>
        /// Checks run in order and the first failure shows its alert and returns false: patient,
        /// barcode, discount number, services, comment, unanswered questions and email.
        /// </summary>
        private async Task<bool> CheckOrderBeforeProceed()
        {
            if (string.IsNullOrEmpty(PatientId))
            {
                await AsyncAlertFromResources("SelectPatientString");
                return false;
            }
            // Only lengths 8 and 10 pass: "12345678" is accepted and "123456789" rejected.
            // "0000000000" passes this length check but parses to 0 and is rejected by the next
            // check.
            if (!string.IsNullOrEmpty(Barcode) && (Barcode.Length < 8 || Barcode.Length == 9 || Barcode.Length > 10))
            {
                await AsyncAlertFromResources("EnterCorrectBarcodeString");
                return false;
            }

            if (string.IsNullOrEmpty(Barcode) || !long.TryParse(Barcode, out var barcode) || barcode == 0)
            {
                await AsyncAlertFromResources("EnterCorrectBarcodeString");
                return false;
            }

            // Selecting a discount makes its number mandatory.
            if (SelectedDiscount != null && string.IsNullOrWhiteSpace(DiscountNumber))
            {
                await AsyncAlertFromResources("EnterDiscountNumberPleaseString");
                return false;
            }

            if (ServicesItemsSource == null || !ServicesItemsSource.Any())
            {
                await AsyncAlertFromResources("AddServicesToOrderString");
                return false;
            }
            // If any service has its Questions flag set, the order comment must not be empty.
            var commentRequired = ServicesItemsSource.FirstOrDefault(x => x.Questions);
            if (commentRequired != null && string.IsNullOrEmpty(Comment))
            {
                await AsyncAlertFromResources("AddCommentToOrderString");
                return false;
            }
            // Unanswered questions do not block the order; the user can confirm and go on.
            var questionWithoutAnswer = PreanalyticsQuestionsItemsSource?.FirstOrDefault(x => !x.InfoOnly && string.IsNullOrEmpty(x.Answer));
            if (questionWithoutAnswer != null)
            {
                var confirmAnswer = await UserInteractionService.ConfirmAsync(Translator.GetText("Order.Questions.WithoutAnswers.Confirm"), "", Translator.GetText("YesString"), Translator.GetText("NotString"));
                if (!confirmAnswer)
                {
                    return false;
                }
            }
            // An empty email is allowed; one that is present must pass IsValidEmail.
            if (!string.IsNullOrEmpty(PatientEmail) && !PatientEmail.IsValidEmail())
            {
                await AsyncAlertFromResources("Order.InvalidEmail.Error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves without the proceed checks, doing nothing at or past ProceededOrder. Status
        /// becomes SavedOrder, an empty or non-numeric barcode is stored as 0, and questions are
        /// merged the same way GetQuestions does. A new order goes to the callout service, and a
        /// failure there shows its text and keeps the screen open; an existing order goes to
        /// SaveOrder.
        /// </summary>
        public IMvxAsyncCommand SaveCommand => _saveCommand ?? 
            (_saveCommand = new MvxAsyncCommand(async () =>
            {
                await ServerCommandWrapperService.ServerCommandWrapperWithBusy(async () =>
                {
                    if (Status >= OrderStatus.ProceededOrder)
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(_orderId))
                    {
                        _orderId = Guid.NewGuid().ToString();
                    }
                    Status = OrderStatus.SavedOrder;

                    var barcode = long.TryParse(Barcode, out var b) ? b : 0;

                    var order = GetOrder(barcode);

                    var tubes = PreanalyticsLoadingState == PreanalyticsLoadingState.Loaded ? PreanalyticsTubesItemsSource : null;
                    var questions = PreanalyticsInfoItemsSource.Clone();
                    if (questions == null)
                    {
                        questions = PreanalyticsQuestionsItemsSource;
                    }
                    else
                    {
                        if (PreanalyticsQuestionsItemsSource != null)
                        {
                            questions.AddRange(PreanalyticsQuestionsItemsSource);
                        }
                    }
                    if (_operation == Operation.Create)
                    {
                        var result = await _calloutOperationService.SaveAddOrderToCallout(order, ServicesItemsSource.ToList(), tubes, questions, FullOrder?.Price ?? 0, _calloutId);
                        if (!result.OperationSucceeded)
                        {
                            await AsyncAlertFromResources(result.Result);
                            return;
                        }
                        await NavigationService.Close(this);
                    }
                    else
                    {
                        await _orderOperationService.SaveOrder(order, ServicesItemsSource?.ToList(), tubes, questions, FullOrder?.Amount ?? 0);
                        await NavigationService.Close(this);
                    }
                });
            }));

        /// <summary>
        /// Builds the Order from bound fields. An existing order keeps its creation time, creator,
        /// responsible user, department and type, while a new one takes the profile, the current
        /// UTC time and the Service type. WorkingDays is the largest value among services, so 2 and
        /// 5 give 5, or 0 with none. Status here is always SavedOrder.
        /// </summary>
        private Order GetOrder(long barcode)
        {
            return new Order
            {
                Id = _orderId,
                Barcode = barcode,
                DiscountId = DiscountId,
                DoctorId = DoctorId,
                PatientId = PatientId,
                DiscountNumber = DiscountNumber,
                CreationDateTime = FullOrder?.CreationDateTime ?? DateConvertor.GetCurrentTimeInUtc,
                Comment = Comment,
                WebCode = WebCode,
                CreatorId = FullOrder?.CreatorId ?? _profileService.Profile.Id,
                Status = OrderStatus.SavedOrder,
                DepartmentId = FullOrder?.DepartmentId ?? _profileService.Profile.DepartmentId,
                WorkingDays = ServicesItemsSource?.Count > 0
                    ? ServicesItemsSource.Max(x => x.WorkingDays)
                    : 0,
                ResponsibleUserId = FullOrder?.ResponsibleUserId ?? _profileService.Profile.Id,
                Amount = TotalAmount,
                Price = ServicesTotalAmount,
                DiscountAmount = DiscountAmount,
                OrderType = FullOrder?.OrderType ?? OrderTypes.Service,
                ExecutionDateTime = DateConvertor.GetCurrentTimeInUtc,
                RefundType = OrderRefundType.Default,
                SubstanceType = SelectedSubstanceType.Type
            };
        }

        /// <summary>
        /// Repeat orders are skipped silently, and proceeded orders show an alert. After
        /// confirmation, services, materials and component records are cleared and totals zeroed.
        /// Preanalytics are reset but not reloaded, since LoadPreanalytics returns early with no
        /// services.
        /// </summary>
        public IMvxAsyncCommand ClearServiceCommand => _clearServiceCommand ?? 
            (_clearServiceCommand = new MvxAsyncCommand(async () => 
            {
                if (FullOrder != null && FullOrder.OrderType == OrderTypes.Repeat)
                {
                    return;
                }
                if (Status >= OrderStatus.ProceededOrder)
                {
                    await AsyncAlertFromResources("CannotRemoveServicesFromProceededOrder");
                    return;
                }
                var answer = await UserInteractionService.ConfirmAsync(GetText("SureToClearServicesQuestion"), "", "OK", "Cancel");
                if (!answer)
                {
                    return;
                }
                ServicesItemsSource?.Clear();
                MaterialsItemsSource?.Clear();
                _serviceComponents.Clear();
                ServicesTotalAmount = 0;
                DiscountAmount = 0;
                TotalAmount = 0;
                ResetPreanalytics();
            }));

        /// <summary>
        /// Opens the patient editor for the current patient in Update mode without a repeat-order
        /// check. A null result leaves every patient field unchanged; otherwise the id, full name,
        /// birthday and email are taken from the returned patient.
        /// </summary>
        public IMvxAsyncCommand EditPatientCommand => _editPatientCommand ?? 
            (_editPatientCommand = new MvxAsyncCommand(async () =>
            {
                if (Status >= OrderStatus.ProceededOrder)
                {
                    return;
                }
                var result = await NavigationService.Navigate<EditPatientViewModel, ViewModelParameter, ViewModelResult>(new ViewModelParameter(new ViewModelOperationParameter {Operation = Operation.Update, Id = PatientId }));

                var patient = result?.Deserialize<Patient>();
                if (patient == null)
                {
                    return;
                }
                PatientId = patient.Id;
                PatientName = patient.LastName + " " + patient.Name + " " +
                                    patient.PaternalName;
                PatientBirthday = patient.Birthday?.ToString("dd.MM.yyyy");
                PatientEmail = patient.Email;

            }));

        /// <summary>
        /// Opens autocomplete in doctor mode. A chosen doctor sets the id and full name and is
        /// inserted or updated in the local doctor store through a sync service resolved from the
        /// container.
        /// </summary>
        public IMvxAsyncCommand SelectDoctorCommand => _selectDoctorCommand ?? 
            (_selectDoctorCommand = new MvxAsyncCommand(async () =>
            {
                if (FullOrder != null && FullOrder.OrderType == OrderTypes.Repeat)
                {
                    return;
                }
                if (Status >= OrderStatus.ProceededOrder)
                {
                    return;
                }
                var result = await NavigationService.Navigate<AutocompleteDoctorPatientViewModel, ViewModelParameter, ViewModelResult>(new ViewModelParameter(PatientDoctorType.Doctor));
                var doctor = result?.Deserialize<Doctor>();
                if (doctor == null)
                {
                    return;
                }
                DoctorId = doctor.Id;
                DoctorName = doctor.LastName + " " + doctor.Name + " " + doctor.PaternalName;
                var syncService = Mvx.Resolve<IDoctorsEntitySyncService>();
                await syncService.InsertOrUpdate(new List<DoctorEntity> { doctor.ToEntity() });
            }));

        /// <summary>
        /// Same flow as SelectDoctorCommand in patient mode: it sets the patient id, name, birthday
        /// and email and writes the patient to the local patient store.
        /// </summary>
        public IMvxAsyncCommand SelectPatientCommand => _selectPatientCommand ?? 
            (_selectPatientCommand = new MvxAsyncCommand(async () =>
            {
                if (FullOrder != null && FullOrder.OrderType == OrderTypes.Repeat)
                {
                    return;
                }
                if (Status >= OrderStatus.ProceededOrder)
                {
                    return;
                }
                var result = await NavigationService.Navigate<AutocompleteDoctorPatientViewModel, ViewModelParameter, ViewModelResult>(new ViewModelParameter(PatientDoctorType.Patient));
                var patient = result?.Deserialize<Patient>();
                if (patient == null)
                {
                    return;
                }
                PatientId = patient.Id;
                PatientName = patient.LastName + " " + patient.Name + " " + patient.PaternalName;
                PatientBirthday = patient.Birthday?.ToString("dd.MM.yyyy");
                PatientEmail = patient.Email;
                var syncService = Mvx.Resolve<IPatientEntitySyncService>();
                await syncService.InsertOrUpdate(new List<PatientEntity> { patient.ToEntity() });
            }));

        /// <summary>
        /// Opens the service autocomplete and passes a chosen service to AddServiceToOrder, which
        /// runs the overlap checks before anything changes.
        /// </summary>
        public IMvxAsyncCommand AddServiceCommand => _addServiceCommand ?? 
            (_addServiceCommand = new MvxAsyncCommand(async () =>
            {
                if (FullOrder != null && FullOrder.OrderType == OrderTypes.Repeat)
                {
                    return;
                }
                if (Status >= OrderStatus.ProceededOrder)
                {
                    return;
                }
                var result = await NavigationService.Navigate<AutocompleteOrderServicesViewModel, ViewModelResult>();
                var service = result?.Deserialize<DepartmentOrderServiceMaterialView>();
                if (service == null)
                {
                    return;
                }
                await AddServiceToOrder(service);
            }));

        /// <summary>
        /// Sets the id and display name first, then SelectedDiscount, whose setter recalculates
        /// service discounts. DiscountNumber is left as it is, and CheckOrderBeforeProceed later
        /// requires it.
        /// </summary>
        public IMvxAsyncCommand SelectDiscountCommand => _selectDiscountCommand ?? 
            (_selectDiscountCommand = new MvxAsyncCommand(async () =>
            {
                if (FullOrder != null && FullOrder.OrderType == OrderTypes.Repeat)
                {
                    return;
                }
                if (Status >= OrderStatus.ProceededOrder)
                {
                    return;
                }
                var result = await NavigationService.Navigate<AutocompleteDiscountsViewModel, ViewModelResult>();
                var discount = result?.Deserialize<OrderDiscountView>();
                if (discount == null)
                {
                    return;
                }

                DiscountId = discount.Id;
                Discount = discount.Name;
                SelectedDiscount = discount;
            }));
        #endregion
    }
}
