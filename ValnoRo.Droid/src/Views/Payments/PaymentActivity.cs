/*
 * Portrait-only payment screen that names its layout and PaymentViewModel; everything else comes
 * from the scrolling-toolbar base activity.
 */
using Android.App;
using Android.Content.PM;
using ValnoRo.Core.ViewModels.Payment;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views.Payments
{
    [Activity(Label= "", Theme= "@style/ValnoRo.Main", ScreenOrientation=ScreenOrientation.Portrait)]
    public class PaymentActivity : BaseScrollToolbarActivity<PaymentViewModel>
    {
        protected override int LayoutId => Resource.Layout.activity_payment;
    }
}
