/*
 * Keeps device data in step with the server, starting a full run whenever the socket reports
 * Connected. Any other socket status cancels the running round and drops the task, and Error also
 * marks the status as Error at once. SynchronizeDevice starts a run only when none is in progress,
 * so concurrent callers share one task. Every SyncStatus change is published through the internal
 * hub. Each run pushes offline data first and then syncs all data items concurrently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.Doctors.Services.Abstractions;
using ValnoRo.Core.Unit.Materials.Services.Abstractions;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.OfflineData.Abstractions;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Patients.Services.Abstractions;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Core.Unit.User.Interfaces;
using MvvmCross;

namespace ValnoRo.Core.Common.Services
{
    class SynchronizeService : ISynchronizeService
    {
        /// <summary>
        /// The run in progress, or null after a disconnect; it is returned to callers instead of
        /// starting a second run while it is incomplete.
        /// </summary>
        private Task _syncTask;

        private readonly IProfileService _profileService;
        private readonly IPatientsSyncService _patientsSyncService;
        private readonly IDoctorsSyncService _doctorsSyncService;
        private readonly IDiscountssSyncService _discountsSyncService;
        private readonly IServicesSyncService _servicesSyncService;
        private readonly IServiceCategoriesSyncService _serviceCategoriesSyncService;
        private readonly IMaterialsSyncService _materialsSyncService;
        private readonly IMaterialCategoriesSyncService _materialCategoriesSyncService;
        private readonly IInternalNotificationHubService _internalNotificationHubService;
        private readonly IOfflineSyncService _offlineSyncService;
        private readonly IOrderSyncService _orderSyncService;
        private readonly ICalloutSyncService _calloutSyncService;
        private readonly IDepartmentServiceInfoSyncService _departmentServiceInfoSyncService;
        /// <summary>
        /// A new source is created for each run, and a run compares its own token with this field's
        /// to learn whether it is still the latest.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private SyncStatus _syncStatus;
        // Pause before a failed round is tried again, as long as the socket's between reconnects.
        private readonly TimeSpan _retryTimeout = TimeSpan.FromSeconds(AppSettings.DefaultReconnectTimeoutInSeconds);

        public SynchronizeService(INotificationHubService notificationHub,
            IProfileService profileService,
            IPatientsSyncService patientsSyncService,
            IDoctorsSyncService doctorsSyncService,
            IDiscountssSyncService discountsSyncService,
            IServicesSyncService servicesSyncService,
            IServiceCategoriesSyncService serviceCategoriesSyncService,
            IMaterialsSyncService materialsSyncService,
            IMaterialCategoriesSyncService materialCategoriesSyncService,
            IInternalNotificationHubService internalNotificationHubService,
            IOfflineSyncService offlineSyncService,
            IOrderSyncService orderSyncService,
            ICalloutSyncService calloutSyncService,
            IDepartmentServiceInfoSyncService departmentServiceInfoSyncService)
        {
            // The constructor subscribes to socket changes, so sync starts on the first Connected
            // status after the service is built.
            notificationHub.OnSocketChanged += OnSocketChanged;
            _profileService = profileService;
            _patientsSyncService = patientsSyncService;
            _doctorsSyncService = doctorsSyncService;
            _discountsSyncService = discountsSyncService;
            _servicesSyncService = servicesSyncService;
            _serviceCategoriesSyncService = serviceCategoriesSyncService;
            _materialsSyncService = materialsSyncService;
            _materialCategoriesSyncService = materialCategoriesSyncService;
            _internalNotificationHubService = internalNotificationHubService;
            _offlineSyncService = offlineSyncService;
            _orderSyncService = orderSyncService;
            _calloutSyncService = calloutSyncService;
            _departmentServiceInfoSyncService = departmentServiceInfoSyncService;
        }

        private void OnSocketChanged(object sender, SocketStatus e)
        {
            if (e == SocketStatus.Connected)
            {
                // The returned task is not awaited here; SyncInternalTask catches its own
                // exceptions.
                SynchronizeDevice();
            }
            else
            {
                _cancellationTokenSource?.Cancel(false);
                // Dropping the task lets the next Connected start a fresh run, even if the
                // cancelled one is still finishing its current round or pause.
                _syncTask = null;
            }

            // A cancelled run notices cancellation only at its next round. This sets Error right
            // away instead of waiting; that run still holds the latest token and will set Error
            // again when it stops.
            if (e == SocketStatus.Error)
            {
                SyncStatus = SyncStatus.Error;
            }
        }

        public SyncStatus SyncStatus
        {
            get => _syncStatus;
            private set
            {
                // There is no equality check, so every assignment is published, even an unchanged
                // value.
                _syncStatus = value;
                _internalNotificationHubService.SyncChanged(value);
            }
        }

        public Task SynchronizeDevice()
        {
            // A null or completed task means no run is active. Example: two calls during a run
            // both get the same task.
            if (_syncTask?.IsCompleted ?? true)
            {
                // The source is assigned before the run starts, so the run's token matches this
                // field until a newer run replaces it.
                _cancellationTokenSource = new CancellationTokenSource();
                _syncTask = SyncInternalTask(_cancellationTokenSource.Token);
            }

            return _syncTask;
        }

        private async Task SyncInternalTask(CancellationToken cancellationToken)
        {
            try
            {
                SyncStatus = SyncStatus.Syncing;

                // Enum.GetValues yields every DataItem member, so each run syncs all of them.
                var isSynced = await SyncData((DataItem[]) Enum.GetValues(typeof(DataItem)), cancellationToken);

                // False means the run was cancelled or connectivity was lost, and both are
                // reported as Error. A run that a newer one has replaced leaves the status to it.
                if (cancellationToken == _cancellationTokenSource.Token)
                {
                    SyncStatus = isSynced ? SyncStatus.Synced : SyncStatus.Error;
                }
            }
            catch (Exception e)
            {
                SyncStatus = SyncStatus.Error;

                Mvx.Resolve<IExceptionHandlerService>().HandleExceptionWithoutNotify(e);
            }
        }

        /// <summary>
        /// Retries only the failed items, round after round, until all succeed, cancellation is
        /// requested or connectivity drops; rounds are a pause apart. The token is checked only
        /// between rounds and is not passed to the item tasks.
        /// </summary>
        private async Task<bool> SyncData(IEnumerable<DataItem> items, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            
            // Connectivity is resolved and checked again at the start of every round, after each
            // pause as well.
            if (!Mvx.Resolve<IConnectivityService>().IsConnected)
            {
                return false;
            }

            // Offline changes are pushed before anything is pulled. If that push fails, the whole
            // call is retried with the same items after a pause.
            if (!await _offlineSyncService.SyncOfflineData())
            {
                // The pause takes no token, so a cancelled run waits it out before stopping; each
                // retry adds another level of recursion.
                await Task.Delay(_retryTimeout);
                return await SyncData(items, cancellationToken);
            }

            var unfulfilledItems = new List<DataItem>();
            var tasksToCompletion = new List<Task<bool>>();

            // The items are materialised once, so results[i] lines up with dataItems[i];
            // Task.WhenAll returns results in the order the tasks were given.
            var dataItems = items as IList<DataItem> ?? items.ToList();

            foreach (var dataItem in dataItems)
            {
                // All item tasks start before any is awaited, so the items sync concurrently.
                tasksToCompletion.Add(GetTaskToCompletion(dataItem));
            }

            // If any item task faults, this await throws and no retry follows; the exception
            // reaches SyncInternalTask's catch.
            var results = await Task.WhenAll(tasksToCompletion);

            for (var i = 0; i < results.Length; i++)
            {
                if (!results[i])
                {
                    // Example: items [Profile, Patients, Doctors] with results [true, false, true]
                    // give a next round of [Patients] only.
                    unfulfilledItems.Add(dataItems[i]);
                }
            }

            // An empty item list produces no tasks and no results, so it counts as success.
            if (unfulfilledItems.Count == 0)
            {
                return true;
            }
            
            await Task.Delay(_retryTimeout);
            return await SyncData(unfulfilledItems, cancellationToken);
        }

        /// <summary>
        /// Maps each DataItem to its service's sync call; a true result means that item is done.
        /// </summary>
        private Task<bool> GetTaskToCompletion(DataItem dataItem)
        {
            switch (dataItem)
            {
                case DataItem.Profile:
                    return _profileService.SyncProfile();
                case DataItem.Patients:
                    return _patientsSyncService.ActualizePatients();
                case DataItem.Doctors:
                    return _doctorsSyncService.ActualizeDoctors();
                case DataItem.Discounts:
                    return _discountsSyncService.SyncDiscounts();
                case DataItem.Services:
                    return _servicesSyncService.SyncServices();
                case DataItem.DepartmentServiceInfo:
                    return _departmentServiceInfoSyncService.SyncDepartmentServiceInfo();
                case DataItem.Materials:
                    return _materialsSyncService.SyncMaterials();
                case DataItem.ServiceCategories:
                    return _serviceCategoriesSyncService.SyncServiceCategories();
                case DataItem.MaterialCategories:
                    return _materialCategoriesSyncService.SyncMaterialCategories();
                case DataItem.Callout:
                    return _calloutSyncService.SyncCallouts();
                case DataItem.Order:
                    return _orderSyncService.SyncOrders();
            }

            // A member with no case counts as synced at once and is never retried.
            return Task.FromResult(true);
        }
    }
}
