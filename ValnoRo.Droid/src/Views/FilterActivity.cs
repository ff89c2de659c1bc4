/*
 * Activity for FilterViewModel, kept out of the back stack by NoHistory. Its save menu item is
 * retitled with the translated Done text and, when tapped, runs SaveShowFinishedCallotsCommand;
 * other menu items go to the base class.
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
    public class FilterActivity : BaseScrollToolbarActivity<FilterViewModel>
	{
		protected override int LayoutId => Resource.Layout.activity_filter;

		protected override int MenuId => Resource.Menu.SaveMenu;
        
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var saveMenuItem = menu.FindItem(Resource.Id.action_save);

            if (saveMenuItem != null)
                saveMenuItem.SetTitle(Translator.GetText(nameof(Translator.DoneTitle)));

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_save)
			{
				ViewModel?.SaveShowFinishedCallotsCommand?.Execute();
				// Returning true marks the save tap as handled, so the base class does not process
				// it.
				return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
