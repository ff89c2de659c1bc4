/*
 * Profile tab that loads its own ProfileViewModel through the MvvmCross loader when created, with
 * no request parameters or saved state. Beyond that it only names its layout for the toolbar
 * fragment base.
 */
using Android.OS;
using ValnoRo.Core.ViewModels.Profile;
using ValnoRo.Droid.Views.Abstract;
using MvvmCross;
using MvvmCross.ViewModels;

namespace ValnoRo.Droid.Views.Fragments
{
    public class ProfileFragment : BaseToolbarFragment<ProfileViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_profile;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(
                new MvvmCross.ViewModels.MvxViewModelRequest(typeof(ProfileViewModel)), null, null) as ProfileViewModel;
        }
    }
}
