using System;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace ValnoRo.Droid
{
    /// <summary>
    /// The app's Application: knows whether one of its activities is in the foreground.
    /// </summary>
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// True from an activity's resume until its pause.
        /// </summary>
        public bool IsAppInForeground { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityResumed(Activity activity) => IsAppInForeground = true;

        public void OnActivityPaused(Activity activity) => IsAppInForeground = false;

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) { }

        public void OnActivityStarted(Activity activity) { }

        public void OnActivityStopped(Activity activity) { }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }

        public void OnActivityDestroyed(Activity activity) { }
    }
}
