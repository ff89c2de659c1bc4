// Replacement for MvvmCross's Android platform (not served here): the view presenter, the AppCompat activities and setup, and the support fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// An activity or fragment showing a view model through bindings.
    /// </summary>
    public interface IMvxAndroidView : IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
        IMvxViewModel ViewModel { get; set; }
    }

    /// <summary>
    /// Where a fragment is shown: in the view FragmentContentId of the activity showing
    /// ActivityHostViewModelType (when null, the top activity). A fragment without the
    /// attribute replaces the top activity's content (Android.Resource.Id.Content).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = global::Android.Resource.Id.Content)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
        }

        public Type ActivityHostViewModelType { get; set; }

        public int FragmentContentId { get; set; }
    }

    /// <summary>
    /// Shows a view model in the view class that declares it (MvxAppCompatActivity&lt;TViewModel&gt;
    /// or MvxFragment&lt;TViewModel&gt; in the setup's view assemblies). An activity is started as
    /// on Android, with StartActivity of the top activity (or of the application) and an Intent
    /// for its class that carries the key of the view model, which the activity takes in its
    /// OnCreate; Android (the stand-in) creates it and runs its lifecycle and back stack. A
    /// fragment is given the view model and added with a fragment transaction of the host
    /// activity. Close finishes the view model's activity (the one below comes back) or removes
    /// its fragment.
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        private readonly IEnumerable<Assembly> _viewAssemblies;
        private readonly object _lock = new object();
        private Dictionary<Type, Type> _viewTypes;
        private readonly Dictionary<IMvxViewModel, global::Android.Support.V4.App.Fragment> _fragments =
            new Dictionary<IMvxViewModel, global::Android.Support.V4.App.Fragment>();

        public MvxAndroidViewPresenter(IEnumerable<Assembly> viewAssemblies)
        {
            _viewAssemblies = viewAssemblies.ToList();
        }

        public void Show(IMvxViewModel viewModel)
        {
            var viewType = ViewTypeFor(viewModel.GetType());
            if (viewType == null)
            {
                Log($"No view for {viewModel.GetType().Name}");
                return;
            }

            if (typeof(Activity).IsAssignableFrom(viewType))
                ShowActivity(viewType, viewModel);
            else
                ShowFragment(viewType, viewModel);
        }

        public bool Close(IMvxViewModel viewModel)
        {
            var activity = MvxAndroidCurrentTopActivity.Instance.Activities
                .OfType<MvxAppCompatActivity>()
                .LastOrDefault(a => !a.IsMvxFinished && ReferenceEquals(a.ViewModel, viewModel));
            if (activity != null)
            {
                activity.ClosedByNavigation = true;
                activity.Finish();
                return true;
            }

            global::Android.Support.V4.App.Fragment fragment;
            lock (_lock)
            {
                if (_fragments.TryGetValue(viewModel, out fragment))
                    _fragments.Remove(viewModel);
            }

            if (fragment?.Activity == null)
                return false;

            fragment.Activity.SupportFragmentManager.BeginTransaction().Remove(fragment).Commit();
            return true;
        }

        private static void ShowActivity(Type activityType, IMvxViewModel viewModel)
        {
            var context = (Context)MvxAndroidCurrentTopActivity.Instance.Activity ?? global::Android.App.Application.Context;
            var intent = new Intent(context, activityType);
            intent.PutExtra(MvxViewModelCache.ExtraKey, MvxViewModelCache.Add(viewModel));
            context.StartActivity(intent);
        }

        private void ShowFragment(Type fragmentType, IMvxViewModel viewModel)
        {
            var attribute = fragmentType.GetCustomAttribute<MvxFragmentPresentationAttribute>() ?? new MvxFragmentPresentationAttribute();
            var activities = MvxAndroidCurrentTopActivity.Instance.Activities;
            var host = attribute.ActivityHostViewModelType == null
                ? MvxAndroidCurrentTopActivity.Instance.Activity
                : activities.OfType<MvxAppCompatActivity>().LastOrDefault(a => attribute.ActivityHostViewModelType.IsInstanceOfType(a.ViewModel));
            var fragmentHost = host as global::Android.Support.V4.App.FragmentActivity;
            if (fragmentHost == null)
            {
                Log($"No host activity for the fragment {fragmentType.Name}");
                return;
            }

            var fragment = (MvxFragment)Activator.CreateInstance(fragmentType);
            fragment.ViewModel = viewModel;
            lock (_lock)
            {
                _fragments[viewModel] = fragment;
            }

            fragmentHost.SupportFragmentManager.BeginTransaction().Replace(attribute.FragmentContentId, fragment).Commit();
        }

        /// <summary>
        /// The view class for the view model type, from the generic base class
        /// MvxAppCompatActivity&lt;T&gt; or MvxFragment&lt;T&gt; of the creatable view types.
        /// </summary>
        private Type ViewTypeFor(Type viewModelType)
        {
            lock (_lock)
            {
                if (_viewTypes == null)
                {
                    _viewTypes = new Dictionary<Type, Type>();
                    foreach (var type in _viewAssemblies.SelectMany(a => a.CreatableTypes()))
                    {
                        var declared = DeclaredViewModelType(type);
                        if (declared != null && !_viewTypes.ContainsKey(declared))
                            _viewTypes[declared] = type;
                    }
                }

                return _viewTypes.TryGetValue(viewModelType, out var viewType) ? viewType : null;
            }
        }

        private static Type DeclaredViewModelType(Type viewType)
        {
            for (var current = viewType; current != null; current = current.BaseType)
            {
                if (!current.IsGenericType)
                    continue;

                var definition = current.GetGenericTypeDefinition();
                if (definition == typeof(MvxAppCompatActivity<>) || definition == typeof(MvxFragment<>))
                    return current.GetGenericArguments()[0];
            }

            return null;
        }

        private static void Log(string message)
        {
            if (Mvx.CanResolve<IMvxLog>())
                Mvx.Resolve<IMvxLog>().Trace(message);
        }
    }
    /// <summary>
    /// View models waiting for the activity started for them, by the key put in its Intent.
    /// </summary>
    public static class MvxViewModelCache
    {
        public const string ExtraKey = "MvxSubViewModelKey";

        private static readonly object _lock = new object();
        private static readonly Dictionary<int, IMvxViewModel> _viewModels = new Dictionary<int, IMvxViewModel>();
        private static int _lastKey;

        public static int Add(IMvxViewModel viewModel)
        {
            lock (_lock)
            {
                var key = ++_lastKey;
                _viewModels[key] = viewModel;
                return key;
            }
        }

        /// <summary>
        /// Takes the view model out of the cache; null for an unknown key.
        /// </summary>
        public static IMvxViewModel Take(int key)
        {
            lock (_lock)
            {
                if (!_viewModels.TryGetValue(key, out var viewModel))
                    return null;
                _viewModels.Remove(key);
                return viewModel;
            }
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    using MvvmCross.Platforms.Android;
    using MvvmCross.Platforms.Android.Views;

    /// <summary>
    /// An AppCompat activity bound to its view model. OnCreate makes sure MvvmCross is set up
    /// and takes the view model the presenter put in its Intent; started without one, it loads
    /// one (for MvxAppCompatActivity&lt;T&gt;, a T). SetContentView(layout) inflates the layout
    /// with its MvxBind bindings against the view model. The activity reports its lifecycle to
    /// the current top activity. Finish, unless the navigation service closed it, also closes
    /// its view model there, so a navigation waiting for a result completes.
    /// </summary>
    public class MvxAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity, IMvxAndroidView
    {
        public MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => LayoutInflater;

        /// <summary>
        /// Set by the presenter when the navigation service closes this activity's view model.
        /// </summary>
        internal bool ClosedByNavigation { get; set; }

        internal bool IsMvxFinished { get; private set; }

        protected virtual void OnViewModelSet()
        {
        }

        /// <summary>
        /// The view model an activity started without one shows: none here.
        /// </summary>
        protected virtual IMvxViewModel LoadViewModel()
        {
            return null;
        }

        public override void SetContentView(int layoutResID)
        {
            var view = this.BindingInflate(layoutResID, null);
            SetContentView(view);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(global::Android.App.Application.Context).EnsureInitialized();
            if (ViewModel == null)
            {
                var key = Intent?.GetIntExtra(MvxViewModelCache.ExtraKey, 0) ?? 0;
                var viewModel = (key != 0 ? MvxViewModelCache.Take(key) : null) ?? LoadViewModel();
                if (viewModel != null)
                    ViewModel = viewModel;
            }

            base.OnCreate(savedInstanceState);
            MvxAndroidCurrentTopActivity.Instance.Created(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxAndroidCurrentTopActivity.Instance.Resumed(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MvxAndroidCurrentTopActivity.Instance.Destroyed(this);
            BindingContext.ClearAllBindings();
        }

        public override void Finish()
        {
            if (IsMvxFinished)
                return;

            IsMvxFinished = true;
            base.Finish();

            var viewModel = ViewModel;
            if (!ClosedByNavigation && viewModel != null && Mvx.CanResolve<IMvxNavigationService>())
                Mvx.Resolve<IMvxNavigationService>().Close(viewModel);
        }
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        protected override IMvxViewModel LoadViewModel()
        {
            return Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(TViewModel)), null, null);
        }
    }

    /// <summary>
    /// The launcher activity: once resumed, it starts the app's IMvxAppStart (once per app start).
    /// </summary>
    public class MvxSplashScreenAppCompatActivity : MvxAppCompatActivity
    {
        private static IMvxAppStart _started;

        protected override void OnResume()
        {
            base.OnResume();
            var appStart = Mvx.Resolve<IMvxAppStart>();
            if (ReferenceEquals(_started, appStart))
                return;

            _started = appStart;
            appStart.Start().ContinueWith(
                t => Mvx.Resolve<IMvxLog>().Error("App start failed: {0}", t.Exception?.GetBaseException().Message),
                System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    public abstract class MvxAppCompatSetup<TApplication> : MvxAndroidSetup<TApplication>
        where TApplication : class, IMvxApplication, new()
    {
    }
}

namespace MvvmCross.Droid.Support.V4
{
    using MvvmCross.Platforms.Android.Views;

    /// <summary>
    /// A support fragment bound to its view model; its layouts are inflated with bindings
    /// through this.BindingInflate(...) with the host activity's inflater.
    /// </summary>
    public class MvxFragment : global::Android.Support.V4.App.Fragment, IMvxAndroidView
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => Activity?.LayoutInflater;

        protected virtual void OnViewModelSet()
        {
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
