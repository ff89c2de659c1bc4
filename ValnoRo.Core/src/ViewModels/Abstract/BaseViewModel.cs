using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models.UserInteraction;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Resources;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.ViewModels.Abstract
{
    /// <summary>
    /// Base of every screen: takes a ViewModelParameter, may close with a ViewModelResult, and
    /// gives access to navigation, dialogs, the messenger and translated texts.
    /// </summary>
    public class BaseViewModel : MvxViewModel<ViewModelParameter, ViewModelResult>
    {
        private IMvxNavigationService _navigationService;
        private IUserInteractionService _userInteractionService;
        private IMvxMessenger _messenger;
        private IServerCommandWrapperService _serverCommandWrapperService;
        private string _title;

        /// <summary>
        /// Screen title; screens with a fixed title override the getter with a translated text.
        /// </summary>
        public virtual string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        protected IMvxNavigationService NavigationService
            => _navigationService ?? (_navigationService = Mvx.Resolve<IMvxNavigationService>());

        protected IUserInteractionService UserInteractionService
            => _userInteractionService ?? (_userInteractionService = Mvx.Resolve<IUserInteractionService>());

        protected IServerCommandWrapperService ServerCommandWrapperService
            => _serverCommandWrapperService ?? (_serverCommandWrapperService = Mvx.Resolve<IServerCommandWrapperService>());

        protected IMvxMessenger Messenger
            => _messenger ?? (_messenger = Mvx.Resolve<IMvxMessenger>());

        /// <summary>
        /// Messenger subscriptions of this view model; they are disposed in OnDestroy.
        /// </summary>
        protected List<MvxSubscriptionToken> Subscriptions { get; } = new List<MvxSubscriptionToken>();

        /// <summary>
        /// Screens that take no parameter ignore it.
        /// </summary>
        public override void Prepare(ViewModelParameter parameter)
        {
        }

        /// <summary>
        /// Called when the screen's view is destroyed; overrides release their own handlers.
        /// </summary>
        public virtual void OnDestroy()
        {
            foreach (var subscription in Subscriptions)
            {
                subscription.Dispose();
            }

            Subscriptions.Clear();
        }

        protected string GetText(string key)
        {
            return Translator.GetText(key);
        }

        /// <summary>
        /// Shows an alert whose message and title are resource keys; an empty title key gives no
        /// title.
        /// </summary>
        protected Task AsyncAlertFromResources(string messageKey, string titleKey = null)
        {
            var title = string.IsNullOrEmpty(titleKey) ? string.Empty : GetText(titleKey);

            return UserInteractionService.AlertAsync(GetText(messageKey), title, GetText("OkString"));
        }

        /// <summary>
        /// Runs the command of the item picked in a selector.
        /// </summary>
        protected void MakeChoose(SelectorItem selector, object parameter)
        {
            selector?.Command?.Execute(parameter);
        }
    }
}
