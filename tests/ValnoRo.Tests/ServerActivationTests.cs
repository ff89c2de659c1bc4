using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.ViewModels;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// The activation job against stubs/Server started in-process on a free loopback port, through
    /// the core's own services as App registers them.
    /// </summary>
    [Collection("App")]
    public class ServerActivationTests
    {
        /// <summary>
        /// The first activation code of stubs/Server/seed.json.
        /// </summary>
        const string SeedActivationCode = "482913";

        [Fact]
        public async Task WrongCodeStaysWithAnAlertAndSeedCodeMovesOnToSignIn()
        {
            await using var server = await ValnoRo.Server.Program.StartAsync("http://127.0.0.1:0");
            SettingUriData.BaseUri = server.Urls.First();
            var platform = TestPlatform.StartApp();
            var activation = (ActivationViewModel)Mvx.Resolve<MvvmCross.ViewModels.IMvxViewModelLocator>().Load(typeof(ActivationViewModel));

            activation.ActivationCode = "000000";
            await activation.ActivationCodeCommand.ExecuteAsync();

            Assert.Equal(Translator.GetText("invalid_activation"), Assert.Single(platform.Alerts));
            Assert.Empty(platform.Shown);

            activation.ActivationCode = SeedActivationCode;
            await activation.ActivationCodeCommand.ExecuteAsync();

            Assert.IsType<AuthorizationViewModel>(Assert.Single(platform.Shown));
            Assert.Equal(Mvx.Resolve<ITimelessTokenService>().TimelessToken, platform.Settings["TimelessToken"]);
        }
    }
}
