/*
 * Base for MvvmCross fragments that inflate a bound layout and keep the toolbar found in it. The
 * toolbar becomes the host activity's action bar only when TryRefreshSupportActionBar is called.
 * If the view model is a BaseViewModel, its OnDestroy runs when the fragment is destroyed.
 */
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Droid.Interfaces;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ValnoRo.Droid.Views.Abstract
{
    /// <summary>
    /// Fragment whose layout holds a Resource.Id.toolbar, which becomes the host activity's support
    /// action bar. MenuId 0 means no options menu.
    /// </summary>
    public abstract class BaseToolbarFragment<TViewModel> : MvxFragment<TViewModel>, IFragmentWithSupportActionBar
        where TViewModel : class, IMvxViewModel
    {
        protected Toolbar _toolbar;

        protected abstract int LayoutId { get; }

        protected virtual int MenuId => 0;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // BindingInflate ties the inflated views' bindings to this fragment's view model. The
            // root is null, so the view is created unattached and container is not used.
            var view = this.BindingInflate(LayoutId, null);
            // A layout without this id leaves _toolbar null, and TryRefreshSupportActionBar then
            // does nothing.
            _toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            return view;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            (ViewModel as BaseViewModel)?.OnDestroy();
        }

        /// <summary>
        /// Android calls this only for a fragment that has called SetHasOptionsMenu(true).
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (MenuId != 0)
                inflater.Inflate(MenuId, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Nothing happens before OnCreateView has found a toolbar, or while the host is not an
        /// AppCompatActivity.
        /// </summary>
        public void TryRefreshSupportActionBar()
        {
            if (_toolbar != null && Activity is AppCompatActivity activity)
                activity.SetSupportActionBar(_toolbar);
        }
    }
}
