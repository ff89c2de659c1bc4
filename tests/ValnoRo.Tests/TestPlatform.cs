using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using ValnoRo.Core;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Common.Models.UserInteraction;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.Database.PlatformInterfaces;

namespace ValnoRo.Tests
{
    /// <summary>
    /// What the phone hands to the core: settings in memory, a database file in a temp folder,
    /// dialogs answered at once, and a presenter that records the screens shown.
    /// </summary>
    public class TestPlatform : ISettingsBaseService, IDatabaseConnectionService, IUserInteractionService,
        IPlatformService, IBackgroundTaskService, IUniqueDeviceIdService, ILocalNotificationService,
        IPushNotificationService, IHockeyAppService, ILiqPayService, IMvxViewPresenter
    {
        public readonly Dictionary<string, object> Settings = new Dictionary<string, object>();
        public readonly List<IMvxViewModel> Shown = new List<IMvxViewModel>();
        public readonly List<string> Alerts = new List<string>();
        public readonly List<Exception> Errors = new List<Exception>();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "valnoro-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A fresh container with the app initialized as the platform does it.
        /// </summary>
        public static TestPlatform StartApp(Action<TestPlatform> arrange = null)
        {
            MvxIoCProvider.Initialize();
            var platform = new TestPlatform();
            arrange?.Invoke(platform);
            Directory.CreateDirectory(platform.Folder);
            foreach (var type in new[] { typeof(ISettingsBaseService), typeof(IDatabaseConnectionService), typeof(IUserInteractionService),
                typeof(IPlatformService), typeof(IBackgroundTaskService), typeof(IUniqueDeviceIdService), typeof(ILocalNotificationService),
                typeof(IPushNotificationService), typeof(IHockeyAppService), typeof(ILiqPayService), typeof(IMvxViewPresenter) })
            {
                Mvx.IoCProvider.RegisterSingleton(type, platform);
            }
            new App().Initialize();
            return platform;
        }

        public T Get<T>(T defaultValue = default, [CallerMemberName] string key = "")
            => Settings.TryGetValue(key, out var value) ? (T)value : defaultValue;

        public void Set<T>(T value, [CallerMemberName] string key = "") => Settings[key] = value;

        public string GetConnection(string databaseName) => Path.Combine(Folder, databaseName);

        public Task AlertAsync(string message, string title = "", string okText = "OK")
        {
            Alerts.Add(message);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = "", string okText = "OK", string cancelText = "Cancel", bool isDestructive = false)
            => Task.FromResult(true);

        public void Selector(IList<SelectorItem> items, Action<SelectorItem> onSelected, string title, string cancelText) => onSelected(items[0]);

        public Platform Platform => Platform.Android;

        public Task RunTaskInBackground(Func<Task> task) => task();

        public string UniqueDeviceId => "test-device";

        public void SendLocalNotification(LocalNotification localNotification) { }

        public void CleanNotification(string conversationId) { }

        public string DevicePushToken { get; set; }

        public bool EnsureTokenOnServer { get; set; }

        public void HandlePushNotification(object notificationData, bool fromStart) { }

        public void RegisterAppForRemoteNotification() { }

        public Task RegisterDevice(string pushToken) => Task.CompletedTask;

        public Task UnregisterDevice() => Task.CompletedTask;

        public void LogError(Exception e)
        {
            lock (Errors) Errors.Add(e);
        }

        public Task<TryResult<string>> PayForCard(PayPeriod period) => Task.FromResult(TryResult.Unsucceed<string>());

        public void Show(IMvxViewModel viewModel) => Shown.Add(viewModel);

        public bool Close(IMvxViewModel viewModel) => Shown.Remove(viewModel);
    }
}
