// Replacement for MvvmCross's Android platform (not served here): the setup (converters, custom binding targets, presenter) and its singleton, and the current top activity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>
    /// The live activities in the order they were created, and the one on top: the last resumed
    /// one still alive, else the last created one still alive. The Mvx activities report their
    /// own lifecycle here; the top one is also given to Plugin.CurrentActivity when the Android
    /// stand-in has it.
    /// </summary>
    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        private readonly object _lock = new object();
        private readonly List<Activity> _activities = new List<Activity>();
        private Activity _resumed;

        public static MvxAndroidCurrentTopActivity Instance { get; } = new MvxAndroidCurrentTopActivity();

        public Activity Activity
        {
            get
            {
                lock (_lock)
                {
                    return _resumed ?? _activities.LastOrDefault();
                }
            }
        }

        public IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (_lock)
                {
                    return _activities.ToList();
                }
            }
        }

        internal void Created(Activity activity)
        {
            lock (_lock)
            {
                if (!_activities.Contains(activity))
                    _activities.Add(activity);
            }

            SetPluginActivity(Activity);
        }

        internal void Resumed(Activity activity)
        {
            lock (_lock)
            {
                if (!_activities.Contains(activity))
                    _activities.Add(activity);
                _resumed = activity;
            }

            SetPluginActivity(activity);
        }

        internal void Destroyed(Activity activity)
        {
            lock (_lock)
            {
                _activities.Remove(activity);
                if (ReferenceEquals(_resumed, activity))
                    _resumed = null;
            }

            SetPluginActivity(Activity);
        }

        /// <summary>
        /// Plugin.CurrentActivity's CrossCurrentActivity.Current.Activity, looked up by name so
        /// that a stand-in without it is fine.
        /// </summary>
        private static void SetPluginActivity(Activity activity)
        {
            var pluginType = typeof(Activity).Assembly.GetType("Plugin.CurrentActivity.CrossCurrentActivity");
            var current = pluginType?.GetProperty("Current", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            var property = current?.GetType().GetProperty("Activity");
            if (property != null && property.CanWrite)
                property.SetValue(current, activity);
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// Starts MvvmCross for the app: a new container, the platform's services (current top
    /// activity, view model loader, value converters by name, the presenter), then
    /// InitializeFirstChance, the app's IMvxApplication (created and initialized) and
    /// InitializeLastChance. The app's Setup derives from this (or from MvxAppCompatSetup).
    /// </summary>
    public abstract class MvxAndroidSetup
    {
        public Context ApplicationContext { get; internal set; }

        public virtual void Initialize()
        {
            MvxIoCProvider.Initialize();
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(MvxAndroidCurrentTopActivity.Instance);
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());

            InitializeFirstChance();

            var converters = new MvxValueConverterRegistry();
            Mvx.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            Mvx.RegisterSingleton<IMvxValueConverterLookup>(converters);
            converters.AddOrOverwrite("CommandParameter", new MvxCommandParameterValueConverter());
            FillValueConverters(converters);

            var targetFactories = new MvxTargetBindingFactoryRegistry();
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targetFactories);
            FillTargetFactories(targetFactories);

            Mvx.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());

            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();

            InitializeLastChance();
        }

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected abstract IMvxApplication CreateApp();

        /// <summary>
        /// The assemblies holding the app's activities, fragments and Resource class: the
        /// setup's own assembly.
        /// </summary>
        public virtual IEnumerable<Assembly> GetViewAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        protected virtual IEnumerable<Assembly> ValueConverterAssemblies => GetViewAssemblies();

        /// <summary>
        /// Registers every converter class of <see cref="ValueConverterAssemblies"/> under its
        /// name less the "ValueConverter"/"Converter" suffix.
        /// </summary>
        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            foreach (var assembly in ValueConverterAssemblies)
                MvxValueConverterRegistry.Fill(registry, assembly);
        }

        /// <summary>
        /// Where the app registers its custom binding targets.
        /// </summary>
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected virtual IMvxViewPresenter CreateViewPresenter()
        {
            return new MvxAndroidViewPresenter(GetViewAssemblies());
        }
    }

    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup
        where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp()
        {
            return new TApplication();
        }
    }

    /// <summary>
    /// The one setup of the process. The setup class is the app's concrete subclass of
    /// <see cref="MvxAndroidSetup"/>, looked for in the context's assembly, then in every loaded
    /// assembly. <see cref="EnsureInitialized"/> initializes it once.
    /// </summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object _lock = new object();
        private static MvxAndroidSetupSingleton _instance;
        private readonly Context _application = global::Android.App.Application.Context;
        private bool _initialized;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            Setup = setup;
        }

        public MvxAndroidSetup Setup { get; }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (_lock)
            {
                // One setup per running application (process); an application started anew gets a new one.
                if (_instance != null && ReferenceEquals(_instance._application, global::Android.App.Application.Context))
                    return _instance;

                var setupType = FindSetupType(applicationContext);
                if (setupType == null)
                    throw new InvalidOperationException("No concrete MvxAndroidSetup class in the loaded assemblies");

                var setup = (MvxAndroidSetup)Activator.CreateInstance(setupType);
                setup.ApplicationContext = applicationContext;
                _instance = new MvxAndroidSetupSingleton(setup);
                return _instance;
            }
        }

        public void EnsureInitialized()
        {
            lock (_lock)
            {
                if (_initialized)
                    return;

                Setup.Initialize();
                _initialized = true;
            }
        }

        /// <summary>
        /// The assemblies where the layout names of the app's Resource class are looked up.
        /// </summary>
        internal static IEnumerable<Assembly> ResourceAssemblies()
        {
            var setup = _instance?.Setup;
            return setup != null ? setup.GetViewAssemblies() : AppDomain.CurrentDomain.GetAssemblies();
        }

        private static Type FindSetupType(Context applicationContext)
        {
            var assemblies = new List<Assembly>();
            if (applicationContext != null)
                assemblies.Add(applicationContext.GetType().Assembly);
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !assemblies.Contains(a)));

            return assemblies
                .SelectMany(a => a.CreatableTypes())
                .FirstOrDefault(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
        }
    }
}
