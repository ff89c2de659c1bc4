using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.ViewModels;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Callouts.API.Abstractions;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Orders.API.Abstractions;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.ViewModels;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// A fresh stubs/Server in-process and the app brought to the main screen through its own
    /// screens: start, activation code, sign-in, then the first sync.
    /// </summary>
    public sealed class SignedInApp : IAsyncDisposable
    {
        public WebApplication Server { get; private set; }
        public TestPlatform Platform { get; private set; }
        public SyncStatus Sync { get; private set; }

        static SignedInApp()
        {
            // Every app started here keeps a pool thread blocked in its socket message loop, as
            // a phone's one app does; enough threads keep the later apps from waiting for more.
            System.Threading.ThreadPool.SetMinThreads(100, 100);
        }

        public static async Task<SignedInApp> Start(bool signIn = true)
        {
            var app = new SignedInApp();
            app.Server = await ValnoRo.Server.Program.StartAsync("http://127.0.0.1:0");
            SettingUriData.BaseUri = app.Server.Urls.First();
            app.Platform = TestPlatform.StartApp();
            var hub = Mvx.Resolve<INotificationHubService>();
            hub.OnSyncChanged += (_, status) => { app.Sync = status; app.Log.Enqueue("sync " + status); };
            hub.OnSocketChanged += (_, status) => app.Log.Enqueue("socket " + status);
            try
            {
                await app.ActivateAndSignIn(signIn);
            }
            catch
            {
                await app.DisposeAsync();
                throw;
            }

            return app;
        }

        /// <summary>
        /// Socket and sync states in the order the hub told them, for failure messages.
        /// </summary>
        public ConcurrentQueue<string> Log { get; } = new ConcurrentQueue<string>();

        async Task ActivateAndSignIn(bool signIn)
        {
            await Mvx.Resolve<IMvxAppStart>().Start();
            var activation = Shown<ActivationViewModel>();
            activation.ActivationCode = "482913";
            await activation.ActivationCodeCommand.ExecuteAsync();
            if (signIn)
            {
                var authorization = Shown<AuthorizationViewModel>();
                authorization.Login = "5550100";
                authorization.Password = "nurse123";
                await authorization.LoginCommand.ExecuteAsync();
                Shown<MainViewModel>();
                await Until(() => Sync == SyncStatus.Synced, "first sync");
            }
        }

        /// <summary>
        /// The screen last shown, which must be of the given type.
        /// </summary>
        public T Shown<T>()
        {
            lock (Platform.Shown)
            {
                return Assert.IsType<T>(Platform.Shown.Last());
            }
        }

        /// <summary>
        /// Starts a command that opens a screen for a result, waits for that screen and hands it
        /// back with the command's task.
        /// </summary>
        public async Task<(T Screen, Task Command)> Open<T>(Func<Task> command)
        {
            var task = command();
            await Until(() => task.IsCompleted || Platform.Shown.LastOrDefault() is T, typeof(T).Name + " shown");
            return (Shown<T>(), task);
        }

        public async Task Until(Func<bool> condition, string what, int seconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    lock (Platform.Errors)
                    {
                        throw new TimeoutException($"{what}; log: {string.Join(", ", Log)}; alerts: {string.Join(" | ", Platform.Alerts.ToArray())}; errors: {string.Join(" | ", Platform.Errors)}");
                    }
                }

                await Task.Delay(50);
            }
        }

        /// <summary>
        /// A callout as the server now holds it, read through the app's own API service.
        /// </summary>
        public async Task<GetCallout> ServerCallout(string id)
            => (await Mvx.Resolve<ICalloutsApiService>().GetUpdatedCallouts(0)).Result.Callouts.Single(x => x.Id == id);

        public async Task<Order> ServerOrder(string id)
            => (await Mvx.Resolve<IOrdersApiService>().GetUpdatedOrders(0)).Result.Orders.SingleOrDefault(x => x.Id == id);

        public async ValueTask DisposeAsync()
        {
            // Stops the socket's reconnect loop and lets go of the socket, which the next app's
            // socket service takes over, before the server goes.
            var socket = Mvx.Resolve<ISocketAdapterService>();
            await socket.CloseAsync();
            ((IDisposable)socket).Dispose();
            await Server.DisposeAsync();
        }
    }
}
