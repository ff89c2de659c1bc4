/*
 * Runs the activation step: the entered code goes to the activation service inside the service
 * wrapper that shows a busy state, and success leads to the authorization screen.
 */
using ValnoRo.Core.Unit.Activation.Abstractions;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;

namespace ValnoRo.Core.ViewModels
{
    public class ActivationViewModel : BasePhoneNumberViewModel
    {
        private readonly IActivationService _activationService;

        private string _activationCode;

        private MvxAsyncCommand _activationCodeCommand;

        public ActivationViewModel(IActivationService activationService)
        {
            _activationService = activationService;
        }

        public string ActivationCode
        {
            get => _activationCode;
            set => SetProperty(ref _activationCode, value);
        }

        /// <summary>
        /// The command is created on first access and reused after that.
        /// </summary>
        public IMvxAsyncCommand ActivationCodeCommand => _activationCodeCommand ?? (_activationCodeCommand = new MvxAsyncCommand(async () =>
        {
            await ServerCommandWrapperService.InternetServerCommandWrapperWithBusy(async () =>
            {
                var result = await _activationService.Activate(ActivationCode);
                
                // On failure, result.Result is used as the resource key of the alert text, and the
                // user stays on this screen to retry.
                if (!result.OperationSucceeded)
                {
                    await AsyncAlertFromResources(result.Result, "ErrorTitle");
                    return;
                }

                await NavigationService.Navigate<AuthorizationViewModel>();
            });
        }));
    }
}
