using Android.Widget;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.IoC;
using ValnoRo.Core;
using ValnoRo.Droid.Bindings;
using ValnoRo.Droid.PushNotifications;
using ValnoRo.Droid.Services;

namespace ValnoRo.Droid
{
    /// <summary>
    /// Registers the Android implementations of the core's platform services before the core's
    /// App starts. The converters of this assembly are registered by name by the base setup, the
    /// custom binding targets here.
    /// </summary>
    public class Setup : MvxAppCompatSetup<App>
    {
        protected override void InitializeFirstChance()
        {
            new[]
            {
                typeof(DroidSettingsBaseService), typeof(DroidUniqueDeviceIdService), typeof(DroidLocalNotificationService),
                typeof(DroidPushNotificationService), typeof(DroidLiqPayService), typeof(DroidHockeyAppService),
                typeof(DroidDatabaseConnectionService), typeof(DroidUserInteractionService), typeof(DroidPlatformService),
                typeof(DroidBackgroundTaskService)
            }.AsInterfaces().RegisterAsLazySingleton();

            base.InitializeFirstChance();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<ImageView>("ImageUrl", view => new ImageUrlTargetBinding(view));
            base.FillTargetFactories(registry);
        }
    }
}
