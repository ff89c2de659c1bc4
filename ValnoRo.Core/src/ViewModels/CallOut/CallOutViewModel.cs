/*
 * Backs the callouts screen with the shared callout list from the list service and with a sync
 * status pushed by the notification hub. The list reference is read once at construction, while
 * SyncStatus changes on every OnSyncChanged event.
 */
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.ViewModels.Abstract;

namespace ValnoRo.Core.ViewModels.CallOut
{
    public class CallOutViewModel : BaseViewModel
    {
		private readonly ICalloutListService _calloutListService;
		private readonly INotificationHubService _notificationHubService;

		public override string Title => GetText("CalloutsString");

		private CalloutListPOCO _calloutList;

		private SyncStatus _syncStatus;

		public CalloutListPOCO CalloutList
		{
			get => _calloutList;
			set
			{
				SetProperty(ref _calloutList, value);
			}
		}

		public SyncStatus SyncStatus
		{
			get => _syncStatus;
			set
			{
				SetProperty(ref _syncStatus, value);
			}
		}

		public CallOutViewModel(ICalloutListService calloutListService, INotificationHubService notificationHubService)
		{
			_notificationHubService = notificationHubService;
			_calloutListService = calloutListService;
			// Holds the same object the service exposes at this moment; a later replacement of the
			// service's list is not picked up here.
			CalloutList = _calloutListService.CalloutList;
			// Never unsubscribed, so the hub keeps this view model referenced.
			_notificationHubService.OnSyncChanged += SyncChanged;
		}

		/// <summary>
		/// Forwards each hub status to the bound property, which notifies the view only when the
		/// value changes.
		/// </summary>
		private void SyncChanged(object sender, SyncStatus syncStatus)
		{
			SyncStatus = syncStatus;
		}
	}
}
