using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.IoC;
using ValnoRo.Core;
using ValnoRo.Core.Common.Models.UserInteraction;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Activation.Abstractions;
using ValnoRo.Core.Unit.Database.PlatformInterfaces;
using ValnoRo.Core.Unit.Network.Interfaces;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// The activation job against stubs/Server started in-process on a free loopback port, through
    /// the core's own services as App registers them.
    /// </summary>
    [Collection("Mvx")]
    public class ServerActivationTests
    {
        /// <summary>
        /// The first activation code of stubs/Server/seed.json.
        /// </summary>
        const string SeedActivationCode = "482913";

        [Fact]
        public async Task WrongCodeFailsAndSeedCodeStoresTheTimelessToken()
        {
            var server = await ValnoRo.Server.Program.StartAsync("http://127.0.0.1:0");
            try
            {
                SettingUriData.BaseUri = server.Urls.First();

                var settings = new TestSettings();
                MvxIoCProvider.Initialize();
                Mvx.RegisterSingleton<ISettingsBaseService>(settings);
                Mvx.RegisterSingleton<IUniqueDeviceIdService>(new TestDevice());
                Mvx.RegisterSingleton<IPlatformService>(new TestDevice());
                Mvx.RegisterSingleton<IUserInteractionService>(new TestUserInteraction());
                Mvx.RegisterSingleton<IDatabaseConnectionService>(new TestDatabaseConnection());
                // The core has no implementation of this interface yet; App's registration
                // replaces this one as soon as it has.
                Mvx.RegisterSingleton<IRestExceptionHandlerService>(new TestRestExceptionHandler());
                new App().Initialize();

                var activationService = Mvx.Resolve<IActivationService>();
                var timelessTokenService = Mvx.Resolve<ITimelessTokenService>();

                var wrong = await activationService.Activate("000000");
                Assert.False(wrong.OperationSucceeded);
                Assert.Equal("invalid_activation", wrong.Result);
                Assert.True(string.IsNullOrEmpty(timelessTokenService.TimelessToken));

                var right = await activationService.Activate(SeedActivationCode);
                Assert.True(right.OperationSucceeded);
                Assert.False(string.IsNullOrEmpty(timelessTokenService.TimelessToken));
                Assert.Equal(timelessTokenService.TimelessToken, settings.Values["TimelessToken"]);
            }
            finally
            {
                await server.DisposeAsync();
            }
        }

        class TestSettings : ISettingsBaseService
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

            public T Get<T>(T defaultValue = default, [CallerMemberName] string key = "")
            {
                return Values.TryGetValue(key, out var value) ? (T)value : defaultValue;
            }

            public void Set<T>(T value, [CallerMemberName] string key = "")
            {
                Values[key] = value;
            }
        }

        class TestDevice : IUniqueDeviceIdService, IPlatformService
        {
            public string UniqueDeviceId => "test-device-1";

            public Platform Platform => Platform.Android;
        }

        class TestUserInteraction : IUserInteractionService
        {
            public Task AlertAsync(string message, string title = "", string okText = "OK") => Task.CompletedTask;

            public Task<bool> ConfirmAsync(string message, string title = "", string okText = "OK", string cancelText = "Cancel", bool isDestructive = false) => Task.FromResult(true);

            public void Selector(IList<SelectorItem> items, Action<SelectorItem> onSelected, string title, string cancelText)
            {
            }
        }

        class TestDatabaseConnection : IDatabaseConnectionService
        {
            public string GetConnection(string databaseName) => System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + "-" + databaseName);
        }

        class TestRestExceptionHandler : IRestExceptionHandlerService
        {
            public string Handle(HttpStatusCode status) => "internet_or_server_error";
        }
    }
}
