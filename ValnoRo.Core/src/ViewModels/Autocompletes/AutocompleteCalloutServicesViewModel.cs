/*
 * Lets the user tick services for one callout and save the ticked set. Prepare stores the callout
 * id and the ids to pre-tick, and Initialize loads the services from the cache and wraps each in a
 * checkable item. _allItems keeps the full list while ItemsSource shows it filtered by
 * SearchQuery. Toggling an item copies its state onto the _allItems entry with the same Id, and
 * saving sends every checked entry of _allItems, so ticks hidden by the current filter are still
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Autocomplete.Models;
using ValnoRo.Core.Unit.Autocomplete.AutocompleteParameters;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Services.DbViews;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.ViewModels.Autocompletes
{
    public class AutocompleteCalloutServicesViewModel : BaseViewModel
    {
        private bool _isSearch = false;
        private readonly IServiceCacheService _serviceCacheService;
        private readonly ICalloutOperationService _calloutOperationService;
        /// <summary>
        /// Ids of services to tick once the list is loaded; null or empty means nothing is
        /// pre-ticked.
        /// </summary>
        private List<string> _calloutServiceIds;
        /// <summary>
        /// Full unfiltered list, null until loading finishes; Search does nothing while it is null.
        /// </summary>
        private MvxObservableCollection<CalloutServiceAutocompleteItem> _allItems;
        private string _calloutId;

        public override string Title => GetText("AutocompleteCalloutServicesTitle");

        public AutocompleteCalloutServicesViewModel(IServiceCacheService serviceCacheService,
            ICalloutOperationService calloutOperationService)
        {
            _serviceCacheService = serviceCacheService;
            _calloutOperationService = calloutOperationService;
        }

        public override void Prepare(ViewModelParameter parameter)
        {
            // A null parameter, or one that deserializes to null, leaves _calloutId and
            // _calloutServiceIds null.
            var calloutServiceParameter = parameter?.Deserialize<AutocompleteCalloutServicesParameter>();

            if (calloutServiceParameter == null)
                return;

            _calloutId = calloutServiceParameter.CalloutId;
            _calloutServiceIds = calloutServiceParameter.CalloutServiceIds;
        }

        public override async Task Initialize()
        {
            await ServerCommandWrapperService.InternetServerCommandWrapperWithBusy(FillItemsSourceTask);
        }

        private async Task FillItemsSourceTask()
        {
            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                var items = await _serviceCacheService.GetServicesForCallout();

                // An empty list still counts as loaded, so saving sends the empty set.
                if (items.Count == 0)
                {
                    _allItems = new MvxObservableCollection<CalloutServiceAutocompleteItem>();
                    return;
                }

                ItemsSource = new MvxObservableCollection<CalloutServiceAutocompleteItem>(
                    items.Select(x => new CalloutServiceAutocompleteItem(x)));

                // Until the first search, ItemsSource and _allItems are the same collection
                // object.
                _allItems = ItemsSource;

                if (_calloutServiceIds == null || _calloutServiceIds.Count == 0)
                    return;

                foreach (var calloutServiceId in _calloutServiceIds)
                {
                    // Only the first item with a matching Id is ticked; ids with no matching
                    // service are ignored, and a repeated id just ticks the same item again.
                    var item = ItemsSource.FirstOrDefault(x => x.Id == calloutServiceId);

                    if (item != null)
                        item.IsChecked = true;
                }
            });
        }

        private string _searchQuery;
        public string SearchQuery
        {
            get => _searchQuery;
            set {
                SetProperty(ref _searchQuery, value);
                Search(value);
            }
        }

        private void Search(string query)
        {
            if (_allItems == null)
                return;

            // Case-insensitive substring match, e.g. query "cle" keeps "Cleaning". An empty query
            // matches every name, so the full list comes back. Each call builds a new collection
            // from the same item objects.
            ItemsSource = new MvxObservableCollection<CalloutServiceAutocompleteItem>(
                _allItems.Where(x => x.Name.ToUpper().Contains(query.ToUpper())));
        }

        private MvxObservableCollection<CalloutServiceAutocompleteItem> _itemsSource;
        public MvxObservableCollection<CalloutServiceAutocompleteItem> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        private MvxCommand<CalloutServiceAutocompleteItem> _selectionChangedCommand;
        public IMvxCommand<CalloutServiceAutocompleteItem> SelectionChangedCommand =>
            _selectionChangedCommand ??
            (_selectionChangedCommand = new MvxCommand<CalloutServiceAutocompleteItem>(item =>
            {
                item.IsChecked = !item.IsChecked;

                // SaveServicesCommand reads _allItems, so the toggled state is copied onto the
                // entry there with the same Id; if none is found, nothing more happens.
                var fullListItem = _allItems.FirstOrDefault(x => x.Id == item.Id);

                if (fullListItem == null)
                    return;

                fullListItem.IsChecked = item.IsChecked;
            }));

        private MvxCommand _saveServicesCommand;

        public IMvxCommand SaveServicesCommand =>
           _saveServicesCommand ??
           (_saveServicesCommand = new MvxCommand(async () =>
           {
               await ServerCommandWrapperService.ServerCommandWrapperWithBusy(async () =>
               {
                   // Checked items come from _allItems, not ItemsSource, so services hidden by the
                   // search text are kept in the saved set.
                   var result = await _calloutOperationService.UpdateCalloutServices(_calloutId,
                       _allItems.Where(x => x.IsChecked).ToList());

                   if (!result.OperationSucceeded)
                   {
                       // On failure result.Result is shown as a resource-based alert and the
                       // screen stays open.
                       await AsyncAlertFromResources(result.Result);
                       return;
                   }

                   // Closing with true tells the caller the services were saved.
                   await NavigationService.Close(this, new ViewModelResult(true));
               });
           }));

        private MvxCommand _reloadCommand;

        public IMvxCommand ReloadCommand =>
            _reloadCommand ??
            (_reloadCommand = new MvxCommand(() => {}));

    }
}
