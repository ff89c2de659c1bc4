using Android.OS;
using Android.Views;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.ViewModels;
using ValnoRo.Core.ViewModels.Abstract;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ValnoRo.Droid.Views.Abstract
{
    /// <summary>
    /// Activity of a screen whose layout holds a Resource.Id.toolbar: the toolbar is the support
    /// action bar, its up button goes back. MenuId 0 means no options menu.
    /// </summary>
    public abstract class BaseScrollToolbarActivity<TViewModel> : MvxAppCompatActivity<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        protected Toolbar _toolbar;

        protected abstract int LayoutId { get; }

        protected virtual int MenuId => 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(LayoutId);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(_toolbar);
            SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// The screen's view model releases its handlers with the screen.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            (ViewModel as BaseViewModel)?.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (MenuId != 0)
                MenuInflater.Inflate(MenuId, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
