/*
 * Boots the MvvmCross application by registering services, command handlers and notification
 * observers, then the view model locator and the custom start object. Every creatable type whose
 * name ends in "Service" is registered under its interfaces as a lazy singleton. The service
 * registration has to come first, because RegisterHandlers and RegisterObservers resolve services
 * from the container.
 */
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Handlers;
using ValnoRo.Core.Unit.Callouts.API;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Services;
using ValnoRo.Core.Unit.Orders.API;
using ValnoRo.Core.ViewModels;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace ValnoRo.Core
{
    public class App : MvxApplication
    {
        
        public override void Initialize()
        {
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();
            
            RegisterHandlers();
            RegisterObservers();

            CreateDefaultViewModelLocator();
            RegisterCustomAppStart<AppStart>();
        }

        private void RegisterHandlers()
        {
            var handlerService = Mvx.Resolve<IHandlerLocatorService>();
            
            // Each handler is keyed by the name of its API command, so the locator can pick a
            // handler from an incoming command name.
            handlerService.RegisterHandler(CalloutsApiCommand.UpdateCallout.Name, new UpdateCalloutHandler());
            handlerService.RegisterHandler(OrderApiCommand.OnUpdateOrder.Name, new UpdateOrderHandler());
        }

        private void RegisterObservers()
        {
            var ns = Mvx.Resolve<INotificationObservableService>();
            
            // Because the services are lazy singletons, these are the same instances that any
            // other resolve of these interfaces returns.
            ns.SetObserver(Mvx.Resolve<IResponseHandlerHubService>() as ResponseHandlerHubService);
            ns.SetObserver(Mvx.Resolve<IServerRequestQueueService>() as ServerRequestQueueService);
        }

        protected override IMvxViewModelLocator CreateDefaultViewModelLocator()
        {
            // Registers a locator only when none exists yet, so an earlier registration is kept
            // and every call returns the same instance.
            if (!Mvx.CanResolve<IMvxViewModelLocator>())
            {
                Mvx.RegisterSingleton(base.CreateDefaultViewModelLocator());
            }
            
            return Mvx.Resolve<IMvxViewModelLocator>();
        }
    }
}
