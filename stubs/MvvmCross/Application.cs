// Replacement for MvvmCross (not served here): the application (service registration, app start, view model locator) and the app start.
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    /// <summary>
    /// Creating the application registers it as <see cref="IMvxApplication"/> in the container.
    /// A host then calls <see cref="Initialize"/>, resolves <see cref="IMvxAppStart"/> and calls
    /// Start.
    /// </summary>
    public abstract class MvxApplication : IMvxApplication
    {
        protected MvxApplication()
        {
            Mvx.RegisterSingleton<IMvxApplication>(this);
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// The creatable types of the assembly that holds the concrete application class.
        /// </summary>
        protected IEnumerable<System.Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }

        /// <summary>
        /// Registers the app start, built through the container on its first resolve.
        /// </summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.IoCProvider.RegisterSingleton(typeof(IMvxAppStart), () => Mvx.IoCProvider.IoCConstruct(typeof(TMvxAppStart)));
        }

        protected virtual IMvxViewModelLocator CreateDefaultViewModelLocator()
        {
            return new MvxDefaultViewModelLocator();
        }
    }

    public interface IMvxAppStart
    {
        Task Start(object hint = null);
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        protected readonly IMvxApplication Application;
        protected readonly IMvxNavigationService NavigationService;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        public Task Start(object hint = null)
        {
            return NavigateToFirstViewModel(hint);
        }

        protected virtual Task NavigateToFirstViewModel(object hint = null)
        {
            return Task.CompletedTask;
        }
    }
}
