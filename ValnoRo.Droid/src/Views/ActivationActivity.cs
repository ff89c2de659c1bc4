/*
 * Activity for ActivationViewModel that shows the activation layout in portrait inside the base
 * scroll-toolbar screen, and hides the toolbar once the base OnCreate has run.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using ValnoRo.Core.Resources;
using ValnoRo.Core.ViewModels;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivationActivity : BaseScrollToolbarActivity<ActivationViewModel>
    {
        protected override int LayoutId => Resource.Layout.activity_activation;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _toolbar.Visibility = ViewStates.Gone;
        }
    }
}
