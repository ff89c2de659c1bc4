/*
 * Search-as-you-type for doctors or patients, chosen by the PatientDoctorType passed to Prepare,
 * with results loaded in pages. A search of at least three characters starts again at page 0 and
 * replaces ItemsSource. ReloadCommand appends the next page of the last searched query. Both share
 * _currentPage, _searchedQuery and _canLoadMore, and wait on the one-slot _blocker so a page load
 * and a search never run at the same time. Picking an item closes the screen with its Doctor or
 * Patient, and on the patient screen a new patient can also be created and returned.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Models.ViewModelParameters;
using ValnoRo.Core.Unit.Autocomplete.Enums;
using ValnoRo.Core.Unit.Autocomplete.Models;
using ValnoRo.Core.Unit.Doctors.API.Interfaces;
using ValnoRo.Core.Unit.Doctors.DTO;
using ValnoRo.Core.Unit.Patients.API.Interfaces;
using ValnoRo.Core.Unit.Patients.DTO;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.ViewModels.Autocompletes
{
    public class AutocompleteDoctorPatientViewModel : BaseViewModel
    {
        private int _currentPage;
        /// <summary>
        /// A page counts as full at 60 items. More pages are requested only after a full page, e.g.
        /// 60 results allow another load and 45 end the list.
        /// </summary>
        private int _pageSize = 60;
        private bool _canLoadMore;
        /// <summary>
        /// Query that the current pages belong to. ReloadCommand pages through this one, not the
        /// live SearchQuery text.
        /// </summary>
        private string _searchedQuery;

        private PatientDoctorType _type;

        /// <summary>
        /// Initial count 1: only one search or page load runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);
        private readonly IPatientsApiService _patientsApiService;
        private readonly IDoctorsApiService _doctorsApiService;

        public AutocompleteDoctorPatientViewModel(IPatientsApiService patientsApiService,
            IDoctorsApiService doctorsApiService)
        {
            _patientsApiService = patientsApiService;
            _doctorsApiService = doctorsApiService;
        }

        public override void Prepare(ViewModelParameter parameter)
        {
            base.Prepare(parameter);

            // If no type can be read, _type keeps its default value and no title is set.
            var type = parameter?.Deserialize<PatientDoctorType>();

            if (type == null)
                return;

            _type = type.Value;

            // The doctor list never shows the add button; only the patient list enables it.
            if (_type == PatientDoctorType.Doctor)
            {
                Title = GetText("DoctorsTitle");
                return;
            }

            Title = GetText("PatientsTitle");
            ShowAddButton = true;
        }

        private bool _showAddButton;
        public bool ShowAddButton
        {
            get => _showAddButton;
            set => SetProperty(ref _showAddButton, value);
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

        private MvxObservableCollection<DoctorPatientAutocompleteItem> _itemsSource;
        public MvxObservableCollection<DoctorPatientAutocompleteItem> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        private string _searchQuery;
        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                SetProperty(ref _searchQuery, value);

                // Clearing the text empties the list instead of searching. ItemsSource may still
                // be null before the first search.
                if (string.IsNullOrEmpty(value))
                {
                    ItemsSource?.Clear();
                    return;
                }

                Search(value);
            }
        }

        private async void Search(string query)
        {
            // One- and two-character queries leave the current list as it is, e.g. typing "Jo"
            // after "John" keeps John's results.
            if (query.Length < 3)
                return;

            // This is set before waiting for the blocker, so a page load that is already queued
            // may still go on before the new search.
            _canLoadMore = true;

            await _blocker.WaitAsync().ConfigureAwait(false);

            IsLoading = true;

            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                // Page numbers start at 0 and go up only after a page loads, so the first
                // ReloadCommand asks for page 1.
                _currentPage = 0;
                _searchedQuery = query;

                if (_type == PatientDoctorType.Doctor)
                {
                    var result = await _doctorsApiService.AutocompleteDoctors(query, _pageSize, _currentPage);

                    // On failure the old list stays and _currentPage stays at 0.
                    if (!result.OperationSucceeded)
                        return;

                    _currentPage++;

                    ItemsSource =
                        new MvxObservableCollection<DoctorPatientAutocompleteItem>(
                            result.Result.Doctors.Select(x => new DoctorPatientAutocompleteItem(x)));

                    // A full page of 60 leaves paging on; anything shorter stops it.
                    _canLoadMore = result.Result.Doctors.Count >= _pageSize;

                    return;
                }

                var patientResult = await _patientsApiService.AutocompletePatients(query, _pageSize, _currentPage);

                if (!patientResult.OperationSucceeded)
                    return;

                _currentPage++;

                ItemsSource =
                    new MvxObservableCollection<DoctorPatientAutocompleteItem>(
                        patientResult.Result.Patients.Select(x => new DoctorPatientAutocompleteItem(x)));

                _canLoadMore = patientResult.Result.Patients.Count >= _pageSize;

            });

            // The blocker is released only after the loading flag is cleared, so a queued page
            // load starts only once this search has finished.
            IsLoading = false;

            _blocker.Release();
        }

        private MvxAsyncCommand _reloadCommand;

        /// <summary>
        /// Loads the next page of the query the list was searched with and adds it to the list.
        /// </summary>
        public IMvxAsyncCommand ReloadCommand =>
            _reloadCommand ??
            (_reloadCommand = new MvxAsyncCommand(async () =>
            {
                // Waiting here makes a page load queued behind a search use that search's query
                // and page counter.
                await _blocker.WaitAsync().ConfigureAwait(false);

                IsMoreLoading = true;

                await ServerCommandWrapperService.ServerCommandWrapperParallelWithoutNotify(async () =>
                {
                    // Once a short page has arrived, further loads do nothing until a new search
                    // turns paging back on.
                    if (!_canLoadMore)
                    {
                        return;
                    }

                    if (_type == PatientDoctorType.Doctor)
                    {
                        var result = await _doctorsApiService.AutocompleteDoctors(_searchedQuery, _pageSize, _currentPage);

                        if (!result.OperationSucceeded)
                            return;

                        _currentPage++;

                        // Appends to the list that the last search created rather than replacing
                        // it.
                        ItemsSource.AddRange(result.Result.Doctors.Select(x => new DoctorPatientAutocompleteItem(x)));

                        _canLoadMore = result.Result.Doctors.Count >= _pageSize;
                    }
                    else
                    {
                        var patientResult = await _patientsApiService.AutocompletePatients(_searchedQuery, _pageSize, _currentPage);

                        if (!patientResult.OperationSucceeded)
                            return;

                        _currentPage++;

                        ItemsSource.AddRange(patientResult.Result.Patients.Select(x => new DoctorPatientAutocompleteItem(x)));

                        _canLoadMore = patientResult.Result.Patients.Count >= _pageSize;
                    }
                });

                IsMoreLoading = false;

                _blocker.Release();
            }));


        private MvxCommand<DoctorPatientAutocompleteItem> _selectionChangedCommand;
        public IMvxCommand<DoctorPatientAutocompleteItem> SelectionChangedCommand =>
            _selectionChangedCommand ??
            (_selectionChangedCommand = new MvxCommand<DoctorPatientAutocompleteItem>(async item =>
            {
                // The item carries both kinds; _type decides whether the Doctor or the Patient
                // object is returned.
                if (_type == PatientDoctorType.Doctor)
                    await NavigationService.Close(this, new ViewModelResult(item.Doctor));
                else
                    await NavigationService.Close(this, new ViewModelResult(item.Patient));
            }));

        private MvxAsyncCommand _addPatientCommand;

        public IMvxAsyncCommand AddPatientCommand =>
            _addPatientCommand ??
            (_addPatientCommand = new MvxAsyncCommand(async () =>
            {
                // Opens the patient editor in create mode, prefilled with the current search text.
                // The result is read as a Patient and is null if nothing comes back.
                var patient =
                    (await NavigationService.Navigate<EditPatientViewModel, ViewModelParameter, ViewModelResult>(
                        new ViewModelParameter(new PatientViewModelParameter
                        {
                            SearchQuery = SearchQuery,
                            Operation = Operation.Create
                        })))?.Deserialize<Unit.Patients.Models.Patient>();

                if (patient == null)
                    return;

                // If the user declines to put the new patient on the order, the screen stays open.
                if (!await UserInteractionService.ConfirmAsync(GetText("NotificationAboutAddingTheCreatedPatientOnOrder"), "", "OK", "Cancel"))
                    return;

                // Returns the new patient the same way a picked patient is returned.
                await NavigationService.Close(this, new ViewModelResult(patient));
            }));
    }
}
