using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Views.InputMethods;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Resources;
using ValnoRo.Core.ViewModels;
using ValnoRo.Droid.Adapters;
using ValnoRo.Droid.Views.Abstract;
using ValnoRo.Droid.Views.Fragments;

namespace ValnoRo.Droid.Views
{
    /// <summary>
    /// Main screen: the callout list and the profile as two pages with tabs, and the map in the
    /// menu. The pages bring their own toolbars, so this layout has none.
    /// </summary>
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : BaseScrollToolbarActivity<MainViewModel>
    {
        private ViewPager _viewPager;
        private TabLayout _tabLayout;

        protected override int LayoutId => Resource.Layout.activity_main;

        protected override int MenuId => Resource.Menu.main_menu;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            _tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);

            var adapter = new FragmentPagerAdapter(SupportFragmentManager);
            adapter.AddFragments(new List<MvxFragment> { new CallOutListFragment(), new ProfileFragment() });
            adapter.NotifyDataSetChanged();
            _viewPager.Adapter = adapter;

            // The adapter gives no page titles, so the tabs are named here.
            _tabLayout.SetupWithViewPager(_viewPager);
            _tabLayout.GetTabAt(0)?.SetText(Translator.GetText("CallListString"));
            _tabLayout.GetTabAt(1)?.SetText(Translator.GetText("ProfileString"));

            // Signed in: the device's push token goes to the server (RegistrationIntentService).
            Mvx.Resolve<IPushNotificationService>().RegisterAppForRemoteNotification();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_map)
            {
                ViewModel?.ShowMapCommand?.Execute();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Closes the soft keyboard of the focused view, if any (a tap on a map marker).
        /// </summary>
        public void HideKeyboard()
        {
            var view = CurrentFocus;
            if (view == null)
                return;

            var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
            inputMethodManager?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
    }
}
