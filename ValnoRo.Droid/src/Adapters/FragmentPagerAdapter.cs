/*
 * Holds MvvmCross fragments for a view pager. AddFragments appends them in order, Count reports
 * how many there are, and GetItem returns the one at a position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V4.App;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using Object = Java.Lang.Object;

namespace ValnoRo.Droid.Adapters
{
    public class FragmentPagerAdapter : Android.Support.V4.App.FragmentPagerAdapter
    {
        private readonly List<MvvmCross.Droid.Support.V4.MvxFragment> _fragmentList = new List<MvvmCross.Droid.Support.V4.MvxFragment>();

        public FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

		public FragmentPagerAdapter(FragmentManager fm) : base(fm)
        {
        }

        public override Fragment GetItem(int position)
        {
            // An out-of-range position returns null instead of throwing.
            return _fragmentList.ElementAtOrDefault(position);
        }

        public override int GetItemPosition(Object objectValue)
        {
            // PositionNone tells the pager that any page may have changed, so a data-set change
            // notification recreates the pages instead of keeping the old ones.
            return PositionNone;
        }

        public override int Count => _fragmentList.Count;

        public void AddFragments(List<MvvmCross.Droid.Support.V4.MvxFragment> fragments)
		{
            foreach (var fragment in fragments)
            {
                _fragmentList.Add(fragment);
            }
        }
    }
}
