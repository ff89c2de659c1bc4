/*
 * Lists the profile's addresses and returns the one the user taps. Selecting an item closes this
 * screen with the address wrapped in a ViewModelResult, which the caller deserializes back to a
 * UserAddress.
 */
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.Unit.User.Interfaces;
using ValnoRo.Core.Unit.User.Models;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.ViewModels.Profile
{
    public class SelectAddressViewModel : BaseViewModel
    {
        public override string Title => GetText("AddressTitleString");

        private readonly IProfileService _profileService;
        private MvxCommand<UserAddress> _selectionChangedCommand;
        private List<UserAddress> _itemsSource;

        public SelectAddressViewModel(IProfileService profileService)
        {
            _profileService = profileService;
        }

        public override Task Initialize()
        {
            // A missing service, profile or address list yields a null list and an empty view.
            ItemsSource = _profileService?.Profile?.Addresses;

            return base.Initialize();
        }

        /// <summary>
        /// MvxCommand takes a plain action, so this async lambda runs without the command awaiting
        /// the close.
        /// </summary>
        public IMvxCommand SelectionChangedCommand => _selectionChangedCommand ??
                                                      (_selectionChangedCommand = new MvxCommand<UserAddress>(async item =>
                                                      {
                                                          // The tapped address goes back as the navigation
                                                          // result; the caller reads it with
                                                          // Deserialize<UserAddress>.
                                                          await NavigationService.Close(this, new ViewModelResult(item));
                                                      }));

        public List<UserAddress> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }
    }
}
