/*
 * Activity for SelectAddressViewModel, locked to portrait, that only adds its layout id to what
 * the base scroll-toolbar activity provides.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;
using ValnoRo.Core.Resources;
using ValnoRo.Core.ViewModels.Profile;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class SelectAddressActivity : BaseScrollToolbarActivity<SelectAddressViewModel>
    {
        protected override int LayoutId => Resource.Layout.activity_select_address;
    }
}
