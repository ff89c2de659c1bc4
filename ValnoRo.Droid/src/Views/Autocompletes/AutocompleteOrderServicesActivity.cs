/*
 * Order-services autocomplete screen with the same search wiring. The toolbar SearchView pushes
 * typed and submitted text into SearchQuery, and the view model decides what that text does to the
 * results. Menu items other than search go through the base activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ValnoRo.Core.ViewModels.Autocompletes;
using ValnoRo.Droid.Views.Abstract;
using Fragment = Android.Support.V4.App.Fragment;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace ValnoRo.Droid.Views.Autocompletes
{
    [Activity(Label= "", Theme= "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AutocompleteOrderServicesActivity : BaseScrollToolbarActivity<AutocompleteOrderServicesViewModel>, SearchView.IOnQueryTextListener
    {
        protected override int LayoutId => Resource.Layout.activity_autocomplete_order_services;
        protected override int MenuId => Resource.Menu.search_plus_menu;
        private IMenuItem _searchMenuItem;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            _searchMenuItem = menu.FindItem(Resource.Id.menu_search);
            (_searchMenuItem.ActionView as SearchView)?.SetOnQueryTextListener(this);
            return true;
        }

        public bool OnQueryTextChange(string newText)
        {
            ViewModel.SearchQuery = newText;
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Submit writes the same value as the change handler, so it does not start a separate
            // search path.
            ViewModel.SearchQuery = query;
            return true;
        }
    }
}
