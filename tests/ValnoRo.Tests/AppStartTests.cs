using System.Linq;
using MvvmCross;
using MvvmCross.ViewModels;
using ValnoRo.Core;
using Xunit;

namespace ValnoRo.Tests
{
    [Collection("App")]
    public class AppStartTests
    {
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
