/*
 * Activity for WorkingDaysViewModel with a save menu item. OnPrepareOptionsMenu retitles that item
 * with the translated Done text each time the menu is prepared, and tapping it runs
 * SaveChangesCommand. Other menu items fall through to the base class.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using ValnoRo.Core.Resources;
using ValnoRo.Core.ViewModels.Profile;
using ValnoRo.Droid.Views.Abstract;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ValnoRo.Droid.Views
{
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WorkingDaysActivity : BaseScrollToolbarActivity<WorkingDaysViewModel>
    {
        protected override int LayoutId => Resource.Layout.activity_working_days;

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
                ViewModel?.SaveChangesCommand?.Execute();
                // The tap is reported as handled even when ViewModel or the command is null, in
                // which case nothing runs.
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
