using Android.App;
using Android.Content.PM;
using ValnoRo.Core.ViewModels.CallOut;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    /// <summary>
    /// One order: patient, doctor, discount, services, tubes, questions and barcode. This class
    /// only supplies the layout; the content and its commands are bound there.
    /// </summary>
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OrderInfoActivity : BaseScrollToolbarActivity<OrderInfoViewModel>
    {
        protected override int LayoutId => Resource.Layout.activity_order_info;
    }
}
