using Android.App;
using Android.Content.PM;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace ValnoRo.Droid.Views
{
    /// <summary>
    /// The launcher: starts MvvmCross, whose app start opens the first screen.
    /// </summary>
    [Activity(Label = "ValnoRo", MainLauncher = true, NoHistory = true, Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenAppCompatActivity
    {
    }
}
