/*
 * Edits the "show finished callouts" filter on a local copy. The constructor reads the current
 * value from the filter service, and the toggle changes only this view model's property. The value
 * is written back to the service only when the save command runs, and the command then closes the
 * screen.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;

namespace ValnoRo.Core.ViewModels
{
    public class FilterViewModel : BaseViewModel
    {
        private readonly IFilterService _filterService;
        public override string Title => GetText("FilterTitle");

        public FilterViewModel(IFilterService filterService)
        {
            _filterService               = filterService;
            
            // Copying the value here means that leaving without the save command keeps the old
            // filter setting.
            ShowFinishedCallouts    = _filterService.ShowFinishedCallouts;
        }

        private bool _showFinishedCallouts;

        public bool ShowFinishedCallouts
        {
            get => _showFinishedCallouts; 
            set => SetProperty(ref _showFinishedCallouts, value);
        }

        private IMvxAsyncCommand _saveShowFinishedCallotsCommand;
        
        public IMvxAsyncCommand SaveShowFinishedCallotsCommand => _saveShowFinishedCallotsCommand ?? (_saveShowFinishedCallotsCommand = new MvxAsyncCommand(async () =>
        {
            _filterService.SetShowFinishedCallouts(ShowFinishedCallouts);
            
            await NavigationService.Close(this);
        }));
    }
}
