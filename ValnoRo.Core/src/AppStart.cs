/*
 * Picks the first screen from the stored access state and checks the state in a fixed order.
 * Without a timeless token, app data is cleared and activation opens. With a token but no
 * credentials, authorization opens. The main screen opens only when both exist.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace ValnoRo.Core
{
    public class AppStart : MvxAppStart
    {
        private readonly IMvxNavigationService _mvxNavigationService;
        private readonly IApplicationAccessService _applicationAccessService;

        public AppStart(
            IMvxNavigationService mvxNavigationService, 
            IMvxApplication application, 
            IApplicationAccessService applicationAccessService) 
            : base(application, mvxNavigationService)
        {
            _mvxNavigationService = mvxNavigationService;
            _applicationAccessService = applicationAccessService;
        }
        
        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            // The token check comes first, so a device with leftover credentials but no token
            // still has its data cleared and returns to activation.
            if (!_applicationAccessService.HasTimelessToken)
            {
                await _applicationAccessService.ClearAppData();
                await _mvxNavigationService.Navigate<ActivationViewModel>();
                return;
            }
            
            if (!_applicationAccessService.HasCredentials)
            {
                await _mvxNavigationService.Navigate<AuthorizationViewModel>();
                return;
            }

            await _mvxNavigationService.Navigate<MainViewModel>();
        }
    }
}
