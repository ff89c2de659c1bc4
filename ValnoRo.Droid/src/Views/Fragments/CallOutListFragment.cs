/*
 * Callout list tab with a filter action in its toolbar and a header whose colour follows the view
 * model's sync state. The fragment loads its own CallOutViewModel in OnCreate. In OnCreateView it
 * inflates the layout, finds the header layout and the today icon, and binds SyncStatus, so the
 * view lookups must come before the binding. Every change of the bound value rebuilds the header
 * background as a rounded rectangle.
 */
using Android.OS;
using Android.Support.Constraints;
using Android.Views;
using Android.Widget;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.ViewModels.CallOut;
using ValnoRo.Droid.Views.Abstract;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.ViewModels;
using static Android.Support.V7.Widget.Toolbar;
using Fragment = Android.Support.V4.App.Fragment;

namespace ValnoRo.Droid.Views.Fragments
{
    public class CallOutListFragment : BaseToolbarFragment<CallOutViewModel>
    {
        protected override int LayoutId => Resource.Layout.fragment_callout_list;
        protected override int MenuId => Resource.Menu.filter_menu;

         private ConstraintLayout _clGreenLayout;
        private ImageView _ivTodayIcon;
        private SyncStatus _syncStatus;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The view model is created through the MvvmCross loader with no parameters or saved
            // state, instead of being received from navigation. If the loader returns another
            // type, the as cast yields null.
            ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(
                new MvvmCross.ViewModels.MvxViewModelRequest(typeof(CallOutViewModel)), null, null) as CallOutViewModel;
        }
 
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Set before the base inflates the view so the fragment takes part in options menu
            // callbacks, including those for the filter item.
            HasOptionsMenu = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            _clGreenLayout = view.FindViewById<ConstraintLayout>(Resource.Id.clGreen);
            _ivTodayIcon = view.FindViewById<ImageView>(Resource.Id.iv_today_icon);
            TryRefreshSupportActionBar();
            // Binding comes after the two FindViewById calls because the SyncStatus setter writes
            // to those views.
            BindView();
            return view;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_filter)
            {
                // The filter command lives on the nested CalloutList object, not on
                // CallOutViewModel itself.
                ViewModel.CalloutList.ShowFilterCommand.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void BindView()
        {
            var set = this.CreateBindingSet<CallOutListFragment, CallOutViewModel>();

            // Targets the fragment's own SyncStatus property, so the property setter is where the
            // UI reacts to view model changes.
            set.Bind(this).For(s => s.SyncStatus).To(vm => vm.SyncStatus);

            set.Apply();
        }

        public SyncStatus SyncStatus
        {
            get => _syncStatus;
            set
            {
                _syncStatus = value;
                // Each branch builds a new GradientDrawable with 10 dp corners converted to
                // pixels. Error, Syncing and Synced hide the today icon, while Not shows it. Error
                // and Not use the same colour code, so the icon is what tells them apart. A value
                // that matches none of these four cases only updates the field.
                switch (value)
                {
                    case SyncStatus.Error:
                        var errorBackground = new Android.Graphics.Drawables.GradientDrawable();
                        errorBackground.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
                        errorBackground.SetCornerRadius(Helpers.PixelsConverter.DpToPx(10));
                        errorBackground.SetColor(Android.Graphics.Color.ParseColor("#FF3636"));
                        _clGreenLayout.Background = errorBackground;
                        _ivTodayIcon.Visibility = ViewStates.Invisible;
                        break;
                    case SyncStatus.Syncing:
                        var syncingBackground = new Android.Graphics.Drawables.GradientDrawable();
                        syncingBackground.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
                        syncingBackground.SetCornerRadius(Helpers.PixelsConverter.DpToPx(10));
                        syncingBackground.SetColor(Android.Graphics.Color.ParseColor("#00A8FF"));
                        _clGreenLayout.Background = syncingBackground;
                        _ivTodayIcon.Visibility = ViewStates.Invisible;
                        break;
                    case SyncStatus.Synced:
                        var syncedBackground = new Android.Graphics.Drawables.GradientDrawable();
                        syncedBackground.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
                        syncedBackground.SetCornerRadius(Helpers.PixelsConverter.DpToPx(10));
                        syncedBackground.SetColor(Android.Graphics.Color.ParseColor("#1CC272"));
                        _clGreenLayout.Background = syncedBackground;
                        _ivTodayIcon.Visibility = ViewStates.Invisible;
                        break;
                    case SyncStatus.Not:
                        var notSyncedBackground = new Android.Graphics.Drawables.GradientDrawable();
                        notSyncedBackground.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
                        notSyncedBackground.SetCornerRadius(Helpers.PixelsConverter.DpToPx(10));
                        notSyncedBackground.SetColor(Android.Graphics.Color.ParseColor("#FF3636"));
                        _clGreenLayout.Background = notSyncedBackground;
                        _ivTodayIcon.Visibility = ViewStates.Visible;
                        break;
                }
            }
        }
    }
}
