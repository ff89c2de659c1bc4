using Android.App;
using Android.Content.PM;
using ValnoRo.Core.ViewModels.CallOut;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    /// <summary>
    /// One callout with its orders, services and totals. This class only supplies the layout;
    /// the content and its commands are bound there.
    /// </summary>
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CallOutInfoActivity : BaseScrollToolbarActivity<CallOutInfoViewModel>
    {
        protected override int LayoutId => Resource.Layout.activity_callout_info;
    }
}
