/*
 * Shows calendar items through MvvmCross and makes every cell a square whose side is one seventh
 * of the system display width. Both public constructors work out that width once. GetView either
 * builds and binds a new item view itself or lets the base adapter recycle convertView, and in
 * both paths it replaces the layout parameters with the square size.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ValnoRo.Droid.Adapters
{
    public class CalendarAdapter : MvxAdapter
    {
        private readonly Context _context;
        private readonly int _itemWidth;
        private readonly int _itemHeight;

	    public CalendarAdapter(Context context) : base(context)
        {
            _context = context;
            // One cell per weekday across the full screen width, for example 1080 px / 7 = 154 px.
            var displayWidth = Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels;
            _itemWidth = displayWidth / 7;
        }

		public CalendarAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            _context = context;
            // This uses the same integer division as the other constructor, so the remainder is
            // dropped and seven cells of 154 px cover 1078 of 1080 px.
            _itemWidth = Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels / 7;
        }

        protected CalendarAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    
		protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            // Position 0 always gets a freshly inflated view and never reuses convertView.
            if (convertView == null || position == 0)
            {
                // Each newly built view gets its own binding context, made from the parent's
                // context and this adapter's inflater holder.
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

                // The item at this position becomes the data context that the item template binds
                // to.
                var dataContext = GetRawItem(position);

                var view = new MvxListItemView(_context, bindingContext.LayoutInflaterHolder, dataContext, parent, templateId);

                // Width is used for both dimensions, so cells are square.
                view.Content.LayoutParameters = new ActionBar.LayoutParams(_itemWidth, _itemWidth);
                return view.Content;
            }

            // The base adapter reuses and rebinds convertView here, and only its layout parameters
            // are replaced afterwards.
            var subView = base.GetView(position, convertView, parent, templateId);
            subView.LayoutParameters = new Android.Support.Constraints.ConstraintLayout.LayoutParams(_itemWidth, _itemWidth);

            return subView;
        }
    }
}
