/*
 * Screen for searching and picking callout services. Each keystroke and each submission in the
 * toolbar search box is written into the view model's SearchQuery. The done item runs
 * SaveServicesCommand. The done item's title is set from translated text every time the menu is
 * prepared.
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
    public class AutocompleteCalloutServicesActivity : BaseScrollToolbarActivity<AutocompleteCalloutServicesViewModel>, SearchView.IOnQueryTextListener
    {
        protected override int LayoutId => Resource.Layout.activity_autocomplete_callout_services;
        protected override int MenuId => Resource.Menu.search__check_menu;
        private IMenuItem _searchMenuItem;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            // The search item's action view must be a support SearchView. Any other view type
            // makes the cast null and skips registration, so typing would not reach the view
            // model.
            _searchMenuItem = menu.FindItem(Resource.Id.menu_search);
            (_searchMenuItem.ActionView as SearchView)?.SetOnQueryTextListener(this);
            return true;
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            IMenuItem done = menu.FindItem(Resource.Id.menu_done);

            // The done item may be missing from the menu, so the title is set only when the item
            // is found.
            if (done != null)
                done.SetTitle(Core.Resources.Translator.GetText("DoneTitle"));

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_done)
            {
                ViewModel?.SaveServicesCommand?.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Both query handlers return true to mark the event as handled. Submitting stores the same
        /// text as typing does, so results do not depend on pressing enter.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            ViewModel.SearchQuery = newText;
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            ViewModel.SearchQuery = query;
            return true;
        }

    }
}
