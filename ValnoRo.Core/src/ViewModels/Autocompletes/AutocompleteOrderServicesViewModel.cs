/*
 * Lets the user pick a service from a paged list and returns the chosen item on close. The list
 * fills from the cache service in pages of 60, either as a plain listing or as search results.
 * Search starts at three characters and also filters locally by code or name. The reload command
 * appends the next page in whichever mode is active. A semaphore with one slot serializes the
 * initial load, searches and page loads, because all of them share the offset, the more-pages flag
 * and the list.
 */
using ValnoRo.Core.ViewModels.Abstract;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using ValnoRo.Core.Unit.Services.DbViews;
using System.Linq;
using System.Threading;
using ValnoRo.Core.Unit.Services.Services.Abstractions;

namespace ValnoRo.Core.ViewModels.Autocompletes
{
    public class AutocompleteOrderServicesViewModel : BaseViewModel
    {
        #region Properties
        public override string Title
            => GetText("AutocompleteCalloutServicesTitle");

        /// <summary>
        /// One slot, so only one fetch at a time reads or changes the paging fields below.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        /// <summary>
        /// Offset of the next server page; each load moves it on by the page size, e.g. 0, 60, 120.
        /// </summary>
        private int _currentOffset = 0;
        private int _pageSize = 60;
        /// <summary>
        /// Tells the reload command whether to fetch again; it is derived from whether the last
        /// server page came back full.
        /// </summary>
        private bool _canLoadMore = false;
        private bool _isSearch = false;
        /// <summary>
        /// Set under the lock in the same step as the list it produced, so paging continues that
        /// search.
        /// </summary>
        private string _searchedQuery;

        private readonly IDepartmentServiceInfoCacheService _departmentServiceInfoCacheService;

        public AutocompleteOrderServicesViewModel(IDepartmentServiceInfoCacheService departmentServiceInfoCacheService)
        {
            _departmentServiceInfoCacheService = departmentServiceInfoCacheService;
        }

        public override Task Initialize()
        {

            // The method is async void and is not awaited, so Initialize returns before the first
            // page arrives.
            InitializeServices();

            return base.Initialize();
        }

        private async void InitializeServices()
        {
            // The whole load runs on the thread pool and waits there for the semaphore before
            // touching the shared paging state.
            await Task.Run(async () =>
            {
                await _blocker.WaitAsync()
                .ConfigureAwait(false);

                // Set only once the lock is held, so the indicator follows the fetch that is
                // actually running.
                IsLoading = true;

                await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
                {

                    // Restarting at zero also ends any search paging, since the whole list is
                    // replaced.
                    _currentOffset = 0;
                    var newItems = await _departmentServiceInfoCacheService.GetAvailableServicesForDepartmentOrder(_pageSize, _currentOffset);

                    _currentOffset += _pageSize;
                    ItemsSource = new MvxObservableCollection<DepartmentOrderServiceMaterialView>(newItems);

                    // A short page, e.g. 37 of 60, means the listing is exhausted and the reload
                    // command stops fetching.
                    _canLoadMore = newItems.Count >= _pageSize;
                });

                IsLoading = false;
                _blocker.Release();
            });
        }

        private MvxObservableCollection<DepartmentOrderServiceMaterialView> _itemsSource;
        public MvxObservableCollection<DepartmentOrderServiceMaterialView> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        private bool _isMoreLoading;
        public bool IsMoreLoading
        {
            get => _isMoreLoading;
            set => SetProperty(ref _isMoreLoading, value);
        }

        private string _searchQuery;
        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                SetProperty(ref _searchQuery, value);

                // Clearing the query leaves search mode and reloads the first page of the full
                // listing.
                if (string.IsNullOrEmpty(value))
                {
                    _isSearch = false;
                    InitializeServices();
                    return;
                }

                Search(value);

            }
        }

        private async void Search(string query)
        {
            // One or two characters change nothing: both the list and the mode stay as they were.
            if (query.Length < 3) return;

            _isSearch = true;
            _canLoadMore = true;

            await _blocker.WaitAsync()
                .ConfigureAwait(false);

            IsLoading = true;

            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                _currentOffset = 0;
                _searchedQuery = query;
                var newItems = await _departmentServiceInfoCacheService.SearchAvailableServicesForDepartmentOrder(query, _pageSize, _currentOffset);
                // A full page means more may follow, however many of it the filter below keeps.
                _canLoadMore = newItems.Count >= _pageSize;
                // Keeps items whose code or name contains the current query in any letter case,
                // e.g. "abc" matches the code "XABC1".
                newItems = newItems.Where(x => x.Service.Code.ToUpper().Contains(SearchQuery.ToUpper())
                            || x.Service.Name.ToUpper().Contains(SearchQuery.ToUpper()))
                            .ToList();

                // Advances by the whole server page rather than the filtered count, so the next
                // request continues where the server left off.
                _currentOffset += _pageSize;
                ItemsSource = new MvxObservableCollection<DepartmentOrderServiceMaterialView>(newItems);
            });

            IsLoading = false;
            _blocker.Release();

        }

        private MvxCommand<DepartmentOrderServiceMaterialView> _selectionChangedCommand;
        public IMvxCommand<DepartmentOrderServiceMaterialView> SelectionChangedCommand =>
            _selectionChangedCommand ?? (_selectionChangedCommand = new MvxCommand<DepartmentOrderServiceMaterialView>(async item =>
            {
                // Returns the tapped item to the caller serialized inside a ViewModelResult, then
                // closes this view model.
                await NavigationService.Close(this, new ViewModelResult(item));

            }));

        private MvxAsyncCommand _reloadCommand;
        public IMvxAsyncCommand ReloadCommand =>
            _reloadCommand ?? (_reloadCommand = new MvxAsyncCommand(async () =>
            {
                await _blocker.WaitAsync()
                    .ConfigureAwait(false);

                IsMoreLoading = true;

                await ServerCommandWrapperService.ServerCommandWrapperParallelWithoutNotify(async () =>
                {

                    // With no further pages the command only clears the loading flag and releases
                    // the lock.
                    if (!_canLoadMore)
                    {
                        return;
                    }

                    List<DepartmentOrderServiceMaterialView> newItems;

                    if (!_isSearch)
                    {
                        newItems = await _departmentServiceInfoCacheService.GetAvailableServicesForDepartmentOrder(_pageSize, _currentOffset);
                            
                    }
                    else
                    {
                        // The query of the list shown, which the search field may since have left.
                        newItems = await _departmentServiceInfoCacheService.SearchAvailableServicesForDepartmentOrder(_searchedQuery, _pageSize, _currentOffset);
                        _canLoadMore = newItems.Count >= _pageSize;
                        newItems = newItems.Where(x => x.Service.Code.ToUpper().Contains(_searchedQuery.ToUpper())
                                    || x.Service.Name.ToUpper().Contains(_searchedQuery.ToUpper()))
                                    .ToList();
                    }

                    // Appends to the existing list instead of replacing it, so the shown rows grow
                    // page by page.
                    _currentOffset += _pageSize;
                    ItemsSource.AddRange(newItems);

                    // In listing mode the flag comes from this page, so 60 items keep paging and
                    // 59 stop it; in search mode it was already set from the unfiltered page.
                    if (!_isSearch)
                        _canLoadMore = newItems.Count >= _pageSize;
                });

                IsMoreLoading = false;
                _blocker.Release();
            }));
        #endregion
    }
}
