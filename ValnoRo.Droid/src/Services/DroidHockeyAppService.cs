/*
 * Catches unobserved task exceptions from the moment it is constructed, marks each one observed,
 * and passes every inner exception to LogError. Initialize only sets a one-time flag.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using ValnoRo.Core.PlatformAbstractions;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace ValnoRo.Droid.Services
{
    public class DroidHockeyAppService : IHockeyAppService
    {
        private bool _isInitialized = false;

        private string _hockeyAppAPIKey = "<HOCKEYAPP_API_KEY>";

        public DroidHockeyAppService()
        {
            // TaskScheduler.UnobservedTaskException is a static event, so each instance that is
            // constructed adds another handler.
            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                e.SetObserved();
                // Returning true treats every inner exception as handled, so Handle rethrows
                // nothing.
                e.Exception.Handle((x) =>
                {
                    LogError(x);
                    return true;
                });
            };
        }

        public void Initialize(Application application)
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
            }
        }

        private static readonly string MessageKey = "Message";
        private static readonly string ExceptionKey = "Exception";
        private static readonly string StackTraceKey = "StackTraceKey";

        public void LogError(Exception e)
        {
        }
    }
}
