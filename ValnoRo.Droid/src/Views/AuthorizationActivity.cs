/*
 * Activity for AuthorizationViewModel that shows the authorization layout in portrait with the
 * toolbar hidden. NoHistory keeps it out of the back stack, so going back after leaving it does
 * not return here.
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
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class AuthorizationActivity : BaseScrollToolbarActivity<AuthorizationViewModel>
	{
		protected override int LayoutId => Resource.Layout.activity_authorization;

		protected override void OnCreate(Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);
            _toolbar.Visibility = ViewStates.Gone;
        }
	}
}
