/*
 * Signs the user in with a login and a password. The command checks the input locally first, then
 * calls the authorization service inside the busy wrapper. On success it goes to the main screen,
 * and on failure it shows the returned message. The placeholder and button texts come from
 * resources.
 */
using ValnoRo.Core.Unit.Authorization.Interfaces;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.ViewModels
{
    public class AuthorizationViewModel : BasePhoneNumberViewModel
    {
        private readonly IAuthorizationService _authorizationService;

        private string _password;

        private string _login;

        private MvxAsyncCommand _loginCommand;

        public AuthorizationViewModel(IAuthorizationService authorizationService)
        {
            _authorizationService = authorizationService;
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string Login
        {
            get => _login;
            set => SetProperty(ref _login, value);
        }
        
        public IMvxAsyncCommand LoginCommand => _loginCommand ?? (_loginCommand = new MvxAsyncCommand(async () =>
        {
            // Only null or empty is rejected here, so a login made of spaces passes this check.
            if (string.IsNullOrEmpty(Login))
            {
                await AsyncAlertFromResources("WrongLoginString", string.Empty);
                return;
            }

            // The password check is stricter than the login check: a password made only of
            // whitespace is rejected too.
            if (string.IsNullOrWhiteSpace(Password))
            {
                await AsyncAlertFromResources("WrongPasswordString", string.Empty);
                return;
            }

            await ServerCommandWrapperService.ServerCommandWrapperWithBusy(async () =>
            {
                var result = await _authorizationService.Login(Login, Password);

                if (!result.OperationSucceeded)
                {
                    // result.Result is passed as the resource key of the alert text, and the alert
                    // has an empty title.
                    await AsyncAlertFromResources(result.Result, string.Empty);
                    return;
                }
                
                await NavigationService.Navigate<MainViewModel>();
            });
        }));

        public string PhonePlaceholder => GetText("PhonePlaceholder");
        
        public string PasswordPlaceholder => GetText("PasswordPlaceholder");
        
        public string SignInText => GetText("SignInText");
    }
}
