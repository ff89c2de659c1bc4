/*
 * Portrait-only discount autocomplete screen that only names its layout and bound view model;
 * everything else comes from the scrolling-toolbar base activity.
 */
using Android.App;
using Android.Content.PM;
using ValnoRo.Core.ViewModels.Autocompletes;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views.Autocompletes
{
    [Activity(Label= "", Theme= "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AutocompleteDiscountActivity : BaseScrollToolbarActivity<AutocompleteDiscountsViewModel>
    {
        protected override int LayoutId => Resource.Layout.activity_autocomplete_discount;
    }
}
