/*
 * RecyclerView subclass, registered for use in layouts, that adds endless-scroll loading. After
 * each scroll, a ScrollListener checks whether the last visible row is near the end of the bound
 * items and, if so, runs the bindable ReloadCommand. The view owns the listener: it adds it in the
 * constructor that takes layout attributes and removes it when the view is detached from the
 * window.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using MvvmCross;
using MvvmCross.Binding.Extensions;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace ValnoRo.Droid.Views.CustomViews
{
    [Register("ValnoRo.Droid.Views.CustomViews.MvxRecyclerView")]
    public class MvxRecyclerView : MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView
    {
        private readonly ScrollListener _scrollListener;

        public MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Only this constructor, the one used when inflating from layout XML with attributes,
        /// creates and attaches the scroll listener.
        /// </summary>
        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _scrollListener = new ScrollListener();
            AddOnScrollListener(_scrollListener);
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, MvvmCross.Droid.Support.V7.RecyclerView.IMvxRecyclerAdapter adapter) : base(context, attrs, defStyle, adapter)
        {
        }

        public ICommand ReloadCommand { get; set; }

        /// <summary>
        /// Returns true only when more than ten items are bound and fewer than ten lie beyond the
        /// last visible position. With 25 items and position 17, 25 - 17 = 8, so loading is
        /// requested. With 10 items it never is.
        /// </summary>
        public bool CanLoadMore(int lastVisiblePosition)
        {
            if ((Adapter.ItemsSource?.Count() ?? 0) > 10)
            {
                return (Adapter.ItemsSource?.Count() ?? 0) - lastVisiblePosition < 10;
            }

            return false;
        }

        protected override void OnDetachedFromWindow()
        {
            RemoveOnScrollListener(_scrollListener);
            base.OnDetachedFromWindow();
        }
    }

    public class ScrollListener : RecyclerView.OnScrollListener
    {
        public ScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScrollListener()
        {
        }

        private bool CanLoadMore(MvxRecyclerView recyclerView)
        {
            return recyclerView.CanLoadMore(GetLastVisibleItemPosition(recyclerView));
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            var mvxRecyclerView = recyclerView as MvxRecyclerView;

            if (CanLoadMore(mvxRecyclerView))
            {
                // This runs on every scroll callback that passes the check, in either direction,
                // because dx and dy are not examined.
                mvxRecyclerView.ReloadCommand?.Execute(null);
            }
        }

        private int GetLastVisibleItemPosition(Android.Support.V7.Widget.RecyclerView recyclerView)
        {
            return (recyclerView.GetLayoutManager() as LinearLayoutManager).FindLastVisibleItemPosition();
        }
    }
}
