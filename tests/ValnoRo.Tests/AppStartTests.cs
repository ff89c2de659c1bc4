using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using ValnoRo.Core;
using ValnoRo.Core.Unit.Authorization.Models;
using ValnoRo.Core.ViewModels;
using Xunit;

namespace ValnoRo.Tests
{
    [Collection("App")]
    public class AppStartTests
    {
        [Fact]
        public async Task WithoutTimelessTokenOpensActivation()
        {
            var platform = TestPlatform.StartApp();

            await Mvx.Resolve<IMvxAppStart>().Start();

            Assert.IsType<ActivationViewModel>(platform.Shown.Last());
        }

        [Fact]
        public async Task WithTokenButNoCredentialsOpensSignIn()
        {
            var platform = TestPlatform.StartApp(p => p.Settings["TimelessToken"] = "token");

            await Mvx.Resolve<IMvxAppStart>().Start();

            Assert.IsType<AuthorizationViewModel>(Assert.Single(platform.Shown));
        }

        [Fact]
        public async Task WithTokenAndCredentialsOpensMainScreen()
        {
            var platform = TestPlatform.StartApp(p =>
            {
                p.Settings["TimelessToken"] = "token";
                p.Settings[nameof(Credentials)] = new Credentials { Login = "1", Password = "2" };
            });

            await Mvx.Resolve<IMvxAppStart>().Start();

            Assert.IsType<MainViewModel>(Assert.Single(platform.Shown));
        }

        [Fact]
        public void EveryViewModelIsBuiltWithItsServices()
        {
            TestPlatform.StartApp();
            var locator = Mvx.Resolve<IMvxViewModelLocator>();
            var viewModels = typeof(App).Assembly.GetTypes()
                .Where(t => typeof(IMvxViewModel).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace.StartsWith("ValnoRo.Core.ViewModels"));

            foreach (var type in viewModels)
            {
                Assert.IsType(type, locator.Load(type));
            }
        }
    }
}
