// Replacement for MvvmCross (not served here): the static Mvx entry to the IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// The current container; created on first use, or anew by <see cref="MvxIoCProvider.Initialize"/>.
        /// </summary>
        public static MvxIoCProvider IoCProvider
        {
            get
            {
                lock (_lock)
                {
                    return MvxIoCProvider.Instance ?? MvxIoCProvider.Initialize();
                }
            }
        }

        public static T Resolve<T>() where T : class
        {
            return (T)IoCProvider.Resolve(typeof(T));
        }

        public static bool CanResolve<T>() where T : class
        {
            return IoCProvider.CanResolve(typeof(T));
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            IoCProvider.RegisterSingleton(typeof(TInterface), instance);
        }
    }
}
