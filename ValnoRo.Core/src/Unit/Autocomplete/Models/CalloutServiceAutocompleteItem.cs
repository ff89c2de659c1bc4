/*
 * Wraps a service from the database view as a checkable autocomplete entry; only IsChecked raises
 * change notifications, while the copied Id, Name and Price are plain properties that do not.
 */
using ValnoRo.Core.Unit.Services.DbViews;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Unit.Autocomplete.Models
{
    public class CalloutServiceAutocompleteItem : MvxNotifyPropertyChanged
    {
        public CalloutServiceAutocompleteItem(ServiceView service)
        {
            Id = service.Id;
            Name = service.Name;
            Price = service.Price;
        }

        private bool _isChecked;

        public string Id { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
        
        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }
    }
}
