// Stand-in for the Android Support libraries (Xamarin.Android.Support.*), which these machines lack: fragments and their manager, the pager, AppCompat's activity, action bar and widgets, ConstraintLayout and TabLayout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    /// <summary>
    /// Stands in for the support library's fragments, pager, AppCompat bar and widgets, and
    /// TabLayout, keeping their state in plain managed lists and calling their callbacks directly.
    /// FragmentManager runs queued or immediate transactions against its host activity and replays
    /// them in reverse when the back stack is popped. ViewPager creates every adapter page, and
    /// FragmentPagerAdapter adds those pages through fragment transactions. RecyclerView binds all
    /// of its items at once and rebuilds them on any notification. TabLayout selects tabs by click
    /// or through a paired pager. Animations and saved instance state are ignored or never
    /// produced, unlike in the library.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        private bool _hasOptionsMenu;
        private bool _menuVisible = true;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager { get; internal set; }
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded { get; internal set; }
        public bool IsDetached { get; internal set; }
        public bool IsHidden { get; internal set; }
        public bool IsResumed { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.Visibility == ViewStates.Visible;
        public bool IsMenuVisible => _menuVisible;
        public bool RetainInstance { get; set; }
        public bool UserVisibleHint { get; set; } = true;
        public LayoutInflater LayoutInflater => Activity?.LayoutInflater;
        public Android.Content.Res.Resources Resources => Activity?.Resources;

        internal bool IsCreated, IsViewCreated, IsStarted;

        public bool HasOptionsMenu
        {
            get => _hasOptionsMenu;
            set
            {
                if (_hasOptionsMenu == value)
                    return;
                _hasOptionsMenu = value;
                if (IsAdded && !IsHidden)
                    Activity?.InvalidateOptionsMenu();
            }
        }

        public void SetMenuVisibility(bool menuVisible)
        {
            if (_menuVisible == menuVisible)
                return;
            _menuVisible = menuVisible;
            if (_hasOptionsMenu && IsAdded && !IsHidden)
                Activity?.InvalidateOptionsMenu();
        }

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        /// <summary>
        /// This stub never calls OnSaveInstanceState and passes null as saved state to every
        /// lifecycle callback, so nothing is restored after the activity is recreated. The library
        /// saves and restores fragment state.
        /// </summary>
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public string GetString(int resId) => Activity.GetString(resId);
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Add(Fragment fragment, string tag);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Remove(Fragment fragment);
        public abstract FragmentTransaction Attach(Fragment fragment);
        public abstract FragmentTransaction Detach(Fragment fragment);
        public abstract FragmentTransaction Show(Fragment fragment);
        public abstract FragmentTransaction Hide(Fragment fragment);
        public abstract FragmentTransaction AddToBackStack(string name);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit);
        public abstract int Commit();
        public abstract int CommitAllowingStateLoss();
        public abstract void CommitNow();
        public abstract void CommitNowAllowingStateLoss();
    }

    /// <summary>
    /// Runs fragment transactions (Commit on the next loop, CommitNow at once) and moves the fragments
    /// through their lifecycle with the hosting activity; views go into the container found by id.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _host;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<Fragment> _detached = new List<Fragment>();
        private readonly List<Transaction> _backStack = new List<Transaction>();
        private readonly List<Transaction> _pending = new List<Transaction>();

        internal FragmentManager(FragmentActivity host) { _host = host; }

        public IList<Fragment> Fragments => _added.ToList();
        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction() => new Transaction(this);

        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.Id == id) ?? _detached.LastOrDefault(f => f.Id == id);
        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.Tag == tag) ?? _detached.LastOrDefault(f => f.Tag == tag);

        public bool ExecutePendingTransactions()
        {
            var any = false;
            while (_pending.Count > 0)
            {
                var t = _pending[0];
                _pending.RemoveAt(0);
                Execute(t, false);
                any = true;
            }
            return any;
        }

        public void PopBackStack() => Looper.MainLooper.Enqueue(() => PopBackStackImmediate());

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_backStack.Count == 0)
                return false;
            var t = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            Execute(t, true);
            return true;
        }

        private void Enqueue(Transaction t, bool now)
        {
            if (now)
            {
                Execute(t, false);
                return;
            }
            _pending.Add(t);
            Looper.MainLooper.Enqueue(() => ExecutePendingTransactions());
        }

        private void Execute(Transaction t, bool reverse)
        {
            if (_host.IsDestroyed)
                return;
            if (!reverse)
            {
                foreach (var op in t.Ops)
                {
                    switch (op.Kind)
                    {
                        case OpKind.Add: AddFragment(op.Fragment, op.ContainerId, op.Tag); break;
                        case OpKind.Replace:
                            op.Removed = _added.Where(f => f.Id == op.ContainerId && f != op.Fragment).ToList();
                            foreach (var f in op.Removed)
                                RemoveFragment(f);
                            AddFragment(op.Fragment, op.ContainerId, op.Tag);
                            break;
                        case OpKind.Remove: RemoveFragment(op.Fragment); break;
                        case OpKind.Attach: AttachFragment(op.Fragment); break;
                        case OpKind.Detach: DetachFragment(op.Fragment); break;
                        case OpKind.Show: ShowFragment(op.Fragment, true); break;
                        case OpKind.Hide: ShowFragment(op.Fragment, false); break;
                    }
                }
                if (t.BackStackName != null)
                    _backStack.Add(t);
            }
            else
            {
                foreach (var op in t.Ops.AsEnumerable().Reverse())
                {
                    switch (op.Kind)
                    {
                        case OpKind.Add: RemoveFragment(op.Fragment); break;
                        case OpKind.Replace:
                            RemoveFragment(op.Fragment);
                            foreach (var f in op.Removed)
                                AddFragment(f, f.Id, f.Tag);
                            break;
                        case OpKind.Remove: AddFragment(op.Fragment, op.Fragment.Id, op.Fragment.Tag); break;
                        case OpKind.Attach: DetachFragment(op.Fragment); break;
                        case OpKind.Detach: AttachFragment(op.Fragment); break;
                        case OpKind.Show: ShowFragment(op.Fragment, false); break;
                        case OpKind.Hide: ShowFragment(op.Fragment, true); break;
                    }
                }
            }
            _host.InvalidateOptionsMenu();
        }

        private void AddFragment(Fragment f, int containerId, string tag)
        {
            if (_added.Contains(f))
                throw new IllegalStateException("Fragment already added: " + f);
            f.FragmentManager = this;
            f.Activity = _host;
            f.Id = containerId;
            f.Tag = tag;
            f.IsAdded = true;
            _added.Add(f);
            if (!f.IsCreated)
            {
                f.OnAttach(_host);
                f.OnCreate(null);
                f.IsCreated = true;
            }
            BringUp(f);
        }

        private void BringUp(Fragment f)
        {
            if (!f.IsViewCreated)
            {
                ViewGroup container = null;
                if (f.Id != 0)
                {
                    container = _host.FindViewById(f.Id) as ViewGroup
                        ?? throw new IllegalArgumentException("No view found for id 0x" + f.Id.ToString("x") + " (" + AndroidHost.GetIdName(f.Id) + ") for fragment " + f.GetType().Name);
                }
                var view = f.OnCreateView(_host.LayoutInflater, container, null);
                f.IsViewCreated = true;
                if (view != null)
                {
                    f.View = view;
                    if (f.IsHidden)
                        view.Visibility = ViewStates.Gone;
                    container?.AddView(view);
                    f.OnViewCreated(view, null);
                }
                f.OnActivityCreated(null);
            }
            if (_host.IsStarted && !f.IsStarted)
            {
                f.OnStart();
                f.IsStarted = true;
            }
            if (_host.IsResumed && !f.IsResumed)
            {
                f.OnResume();
                f.IsResumed = true;
            }
        }

        private void TearDownView(Fragment f)
        {
            if (f.IsResumed)
            {
                f.OnPause();
                f.IsResumed = false;
            }
            if (f.IsStarted)
            {
                f.OnStop();
                f.IsStarted = false;
            }
            if (f.IsViewCreated)
            {
                f.OnDestroyView();
                (f.View?.Parent as ViewGroup)?.RemoveView(f.View);
                f.View = null;
                f.IsViewCreated = false;
            }
        }

        private void RemoveFragment(Fragment f)
        {
            TearDownView(f);
            _added.Remove(f);
            _detached.Remove(f);
            if (f.IsCreated)
            {
                f.OnDestroy();
                f.OnDetach();
                f.IsCreated = false;
            }
            f.IsAdded = false;
        }

        private void DetachFragment(Fragment f)
        {
            if (f.IsDetached)
                return;
            TearDownView(f);
            f.IsDetached = true;
            f.IsAdded = false;
            _added.Remove(f);
            _detached.Add(f);
        }

        private void AttachFragment(Fragment f)
        {
            if (!f.IsDetached)
                return;
            f.IsDetached = false;
            f.IsAdded = true;
            _detached.Remove(f);
            _added.Add(f);
            BringUp(f);
        }

        private void ShowFragment(Fragment f, bool show)
        {
            if (f.IsHidden != show)
                return;
            f.IsHidden = !show;
            if (f.View != null)
                f.View.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            f.OnHiddenChanged(!show);
        }

        internal void DispatchStart()
        {
            ExecutePendingTransactions();
            foreach (var f in _added.ToList().Where(f => f.IsViewCreated && !f.IsStarted))
            {
                f.OnStart();
                f.IsStarted = true;
            }
        }

        internal void DispatchResume()
        {
            foreach (var f in _added.ToList().Where(f => f.IsStarted && !f.IsResumed))
            {
                f.OnResume();
                f.IsResumed = true;
            }
        }

        internal void DispatchPause()
        {
            foreach (var f in _added.ToList().Where(f => f.IsResumed))
            {
                f.OnPause();
                f.IsResumed = false;
            }
        }

        internal void DispatchStop()
        {
            foreach (var f in _added.ToList().Where(f => f.IsStarted))
            {
                f.OnStop();
                f.IsStarted = false;
            }
        }

        internal void DispatchDestroy()
        {
            _pending.Clear();
            foreach (var f in _added.Concat(_detached).ToList())
                RemoveFragment(f);
        }

        private IEnumerable<Fragment> MenuFragments => _added.ToList().Where(f => f.HasOptionsMenu && f.IsMenuVisible && !f.IsHidden);

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var f in MenuFragments)
                f.OnCreateOptionsMenu(menu, inflater);
        }

        internal void DispatchPrepareOptionsMenu(IMenu menu)
        {
            foreach (var f in MenuFragments)
                f.OnPrepareOptionsMenu(menu);
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item) => MenuFragments.Any(f => f.OnOptionsItemSelected(item));

        private enum OpKind { Add, Replace, Remove, Attach, Detach, Show, Hide }

        private sealed class Op
        {
            public OpKind Kind;
            public int ContainerId;
            public Fragment Fragment;
            public string Tag;
            public List<Fragment> Removed = new List<Fragment>();
        }

        private sealed class Transaction : FragmentTransaction
        {
            private readonly FragmentManager _manager;
            private bool _committed;

            public Transaction(FragmentManager manager) { _manager = manager; }

            public readonly List<Op> Ops = new List<Op>();
            public string BackStackName;

            private FragmentTransaction With(OpKind kind, int containerId, Fragment fragment, string tag)
            {
                Ops.Add(new Op { Kind = kind, ContainerId = containerId, Fragment = fragment, Tag = tag });
                return this;
            }

            public override FragmentTransaction Add(int containerViewId, Fragment fragment) => With(OpKind.Add, containerViewId, fragment, null);
            public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(OpKind.Add, containerViewId, fragment, tag);
            public override FragmentTransaction Add(Fragment fragment, string tag) => With(OpKind.Add, 0, fragment, tag);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment) => With(OpKind.Replace, containerViewId, fragment, null);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => With(OpKind.Replace, containerViewId, fragment, tag);
            public override FragmentTransaction Remove(Fragment fragment) => With(OpKind.Remove, 0, fragment, null);
            public override FragmentTransaction Attach(Fragment fragment) => With(OpKind.Attach, 0, fragment, null);
            public override FragmentTransaction Detach(Fragment fragment) => With(OpKind.Detach, 0, fragment, null);
            public override FragmentTransaction Show(Fragment fragment) => With(OpKind.Show, 0, fragment, null);
            public override FragmentTransaction Hide(Fragment fragment) => With(OpKind.Hide, 0, fragment, null);
            public override FragmentTransaction AddToBackStack(string name) { BackStackName = name ?? ""; return this; }
            /// <summary>
            /// Both overloads ignore the animations in this stub. The library plays them when the
            /// transaction runs and when it is popped.
            /// </summary>
            public override FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
            public override FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

            private void Commit(bool now)
            {
                if (_committed)
                    throw new IllegalStateException("commit already called");
                _committed = true;
                _manager.Enqueue(this, now);
            }

            /// <summary>
            /// Returns the back stack size at commit time in this stub. The library returns the
            /// back stack entry's identifier when AddToBackStack was called, and a negative number
            /// otherwise.
            /// </summary>
            public override int Commit() { Commit(false); return _manager._backStack.Count; }
            /// <summary>
            /// No commit here checks for saved state, and this stub never tracks whether state has
            /// been saved. The library's Commit throws IllegalStateException once the activity
            /// state has been saved, which is the case CommitAllowingStateLoss exists to permit.
            /// </summary>
            public override int CommitAllowingStateLoss() => Commit();
            /// <summary>
            /// In this stub a transaction marked with AddToBackStack still runs at once and is
            /// pushed onto the back stack. The library's CommitNow throws IllegalStateException for
            /// such a transaction.
            /// </summary>
            public override void CommitNow() => Commit(true);
            public override void CommitNowAllowingStateLoss() => Commit(true);
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        private FragmentManager _fragmentManager;

        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => _fragmentManager ?? (_fragmentManager = new FragmentManager(this));

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.DispatchResume();
        }

        protected override void OnPause()
        {
            SupportFragmentManager.DispatchPause();
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.DispatchStop();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.DispatchDestroy();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }

        internal override void DispatchFragmentsCreateOptionsMenu(IMenu menu) => SupportFragmentManager.DispatchCreateOptionsMenu(menu, MenuInflater);
        internal override void DispatchFragmentsPrepareOptionsMenu(IMenu menu) => SupportFragmentManager.DispatchPrepareOptionsMenu(menu);
        internal override bool DispatchFragmentsOptionsItemSelected(IMenuItem item) => SupportFragmentManager.DispatchOptionsItemSelected(item);
    }

    /// <summary>Pages are fragments, added to the pager's container (tag "android:switcher:id:position") and detached when dropped.</summary>
    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private FragmentTransaction _curTransaction;
        private Fragment _currentPrimaryItem;

        protected FragmentPagerAdapter(FragmentManager fm) { _fragmentManager = fm; }
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (_curTransaction == null)
                _curTransaction = _fragmentManager.BeginTransaction();
            var name = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var fragment = _fragmentManager.FindFragmentByTag(name);
            if (fragment != null)
                _curTransaction.Attach(fragment);
            else
            {
                fragment = GetItem(position);
                if (fragment == null)
                    return null;
                _curTransaction.Add(container.Id, fragment, name);
            }
            if (fragment != _currentPrimaryItem)
            {
                fragment.SetMenuVisibility(false);
                fragment.UserVisibleHint = false;
            }
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            if (_curTransaction == null)
                _curTransaction = _fragmentManager.BeginTransaction();
            _curTransaction.Detach((Fragment)@object);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment == _currentPrimaryItem)
                return;
            if (_currentPrimaryItem != null)
            {
                _currentPrimaryItem.SetMenuVisibility(false);
                _currentPrimaryItem.UserVisibleHint = false;
            }
            if (fragment != null)
            {
                fragment.SetMenuVisibility(true);
                fragment.UserVisibleHint = true;
            }
            _currentPrimaryItem = fragment;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (_curTransaction == null)
                return;
            _curTransaction.CommitNowAllowingStateLoss();
            _curTransaction = null;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    public class NotificationCompat
    {
        public class InboxStyle : Java.Lang.Object
        {
            private readonly List<string> _lines = new List<string>();

            public string SummaryText { get; private set; }
            public IReadOnlyList<string> Lines => _lines;

            public InboxStyle SetSummaryText(string cs) { SummaryText = cs; return this; }
            public InboxStyle AddLine(string cs) { _lines.Add(cs); return this; }
        }
    }
}

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual ICharSequence GetPageTitleFormatted(int position) => null;

        public void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);
        public void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var o in _observers.ToList())
                o.OnChanged();
        }
    }

    /// <summary>Instantiates every page of its adapter (on the next loop, like a layout pass); CurrentItem picks the shown one.</summary>
    public class ViewPager : ViewGroup
    {
        private readonly List<Item> _items = new List<Item>();
        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        private readonly Observer _observer;
        private PagerAdapter _adapter;
        private int _current;
        private bool _populatePosted;

        public ViewPager(Context context) : base(context) { _observer = new Observer(this); }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { _observer = new Observer(this); }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new Observer(this); }

        /// <summary>
        /// This value is stored but not used here: Populate instantiates and keeps every page. The
        /// library keeps only the pages within this distance of the current one and destroys the
        /// rest.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.UnregisterDataSetObserver(_observer);
                    _adapter.StartUpdate(this);
                    foreach (var item in _items)
                        _adapter.DestroyItem(this, item.Position, item.Object);
                    _adapter.FinishUpdate(this);
                    _items.Clear();
                }
                _adapter = value;
                _current = 0;
                _adapter?.RegisterDataSetObserver(_observer);
                PostPopulate();
            }
        }

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);

        /// <summary>
        /// In this stub smoothScroll is ignored and the page changes at once. Listeners get only
        /// OnPageSelected, never OnPageScrolled or OnPageScrollStateChanged, which the library
        /// reports as it scrolls.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0)
                return;
            item = System.Math.Max(0, System.Math.Min(item, _adapter.Count - 1));
            if (item == _current)
                return;
            _current = item;
            Populate();
            foreach (var l in _listeners.ToList())
                l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        private void PostPopulate()
        {
            if (_populatePosted)
                return;
            _populatePosted = true;
            Post(() =>
            {
                _populatePosted = false;
                Populate();
            });
        }

        private void Populate()
        {
            if (_adapter == null)
                return;
            _adapter.StartUpdate(this);
            var count = _adapter.Count;
            for (var i = 0; i < count; i++)
            {
                if (_items.Any(it => it.Position == i))
                    continue;
                var obj = _adapter.InstantiateItem(this, i);
                if (obj != null)
                    _items.Add(new Item { Object = obj, Position = i });
            }
            _items.Sort((a, b) => a.Position.CompareTo(b.Position));
            if (_current >= count)
                _current = System.Math.Max(0, count - 1);
            var primary = _items.FirstOrDefault(it => it.Position == _current);
            if (primary != null)
                _adapter.SetPrimaryItem(this, _current, primary.Object);
            _adapter.FinishUpdate(this);
        }

        private void DataSetChanged()
        {
            _adapter.StartUpdate(this);
            foreach (var item in _items.ToList())
            {
                var position = _adapter.GetItemPosition(item.Object);
                if (position == PagerAdapter.PositionUnchanged)
                    continue;
                if (position == PagerAdapter.PositionNone)
                {
                    _items.Remove(item);
                    _adapter.DestroyItem(this, item.Position, item.Object);
                }
                else
                    item.Position = position;
            }
            _adapter.FinishUpdate(this);
            Populate();
        }

        private sealed class Item
        {
            public Java.Lang.Object Object;
            public int Position;
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly ViewPager _pager;
            public Observer(ViewPager pager) { _pager = pager; }
            public override void OnChanged() => _pager.DataSetChanged();
        }

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>
    /// Adds nothing to FrameLayout in this stub, so its content does not scroll. The library's
    /// NestedScrollView scrolls its child and takes part in nested scrolling.
    /// </summary>
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NestedScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => new ResourceDrawable(id);
        /// <summary>
        /// Reads the resource as a string and parses it with Color.ParseColor, so the resource must
        /// hold a color string such as "#FF0000". The library reads a color resource directly.
        /// </summary>
        public static int GetColor(Context context, int id) => Android.Graphics.Color.ParseColor(context.Resources.GetString(id));
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
    }
}

namespace Android.Support.Constraints
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}

namespace Android.Support.V7.App
{
    using View = Android.Views.View;
    using Toolbar = Android.Support.V7.Widget.Toolbar;

    /// <summary>The support action bar, shown by the toolbar given to SetSupportActionBar.</summary>
    public class ActionBar : Java.Lang.Object
    {
        private readonly Toolbar _toolbar;

        internal ActionBar(Toolbar toolbar) { _toolbar = toolbar; }

        public string Title
        {
            get => _toolbar.Title;
            set => _toolbar.Title = value;
        }

        public string Subtitle
        {
            get => _toolbar.Subtitle;
            set => _toolbar.Subtitle = value;
        }

        public bool IsShowing => _toolbar.Visibility == ViewStates.Visible;
        internal bool HomeAsUp { get; private set; }
        internal bool ShowTitle { get; private set; } = true;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
        /// <summary>
        /// Does nothing in this stub, and neither does SetHomeButtonEnabled below. In the library
        /// both change how the bar's home area is shown and whether it responds.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) => ShowTitle = showTitle;
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) => _toolbar.SetNavigationIcon(resId);
        public void Hide() => _toolbar.Visibility = ViewStates.Gone;
        public void Show() => _toolbar.Visibility = ViewStates.Visible;
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ActionBar SupportActionBar { get; private set; }

        /// <summary>The toolbar shows the title; its navigation button selects Android.Resource.Id.Home.</summary>
        public void SetSupportActionBar(Toolbar toolbar)
        {
            if (toolbar == null)
            {
                SupportActionBar = null;
                return;
            }
            SupportActionBar = new ActionBar(toolbar);
            if (toolbar.Title == null)
                toolbar.Title = Title;
            toolbar.DefaultNavigationClick = () =>
            {
                if (SupportActionBar != null && SupportActionBar.HomeAsUp)
                    OnMenuItemSelected(0, new MenuItemImpl(Android.Resource.Id.Home, 0, 0, null));
            };
            InvalidateOptionsMenu();
        }

        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
    }
}

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public class Toolbar : ViewGroup
    {
        private MenuBuilder _menu;

        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            var title = attrs?.GetAttributeValue(null, "title");
            if (title != null)
                Title = AndroidHost.Resources.ResolveText(title);
        }

        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        internal int NavigationIcon { get; private set; }
        internal Action DefaultNavigationClick { get; set; }

        public IMenu Menu => _menu ?? (_menu = new MenuBuilder(Context));

        public void SetNavigationIcon(int resId) => NavigationIcon = resId;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);

        /// <summary>Handlers of this event replace the action bar's own (home) handling, as on a phone.</summary>
        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        internal void PerformNavigationClick()
        {
            if (NavigationClick != null)
                NavigationClick(this, new NavigationClickEventArgs(this));
            else
                DefaultNavigationClick?.Invoke();
        }

        public class NavigationClickEventArgs : EventArgs
        {
            public NavigationClickEventArgs(Android.Views.View view) { View = view; }
            public Android.Views.View View { get; }
        }
    }

    /// <summary>
    /// Shows every item of its adapter as a child (all "visible"); rebuilt on each change the adapter
    /// reports. ScrollBy reports a scroll to the scroll listeners.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private readonly DataObserver _observer;
        private Adapter _adapter;
        private LayoutManager _layoutManager;

        public RecyclerView(Context context) : this(context, null) { }
        public RecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { _observer = new DataObserver(this); }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new DataObserver(this); }

        public virtual Adapter GetAdapter() => _adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            _adapter?.UnregisterAdapterDataObserver(_observer);
            _adapter = adapter;
            _adapter?.RegisterAdapterDataObserver(_observer);
            Rebuild();
        }

        public virtual LayoutManager GetLayoutManager() => _layoutManager;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager = layout;
            if (layout != null)
                layout.RecyclerView = this;
        }

        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);

        /// <summary>
        /// Moves nothing in this stub and passes the requested distances straight to the listeners,
        /// even when there are no items. The library scrolls the content and reports only the
        /// distance it actually moved.
        /// </summary>
        public void ScrollBy(int x, int y)
        {
            foreach (var l in _scrollListeners.ToList())
                l.OnScrolled(this, x, y);
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => _holders.FirstOrDefault(h => h.AdapterPosition == position);

        public int GetChildAdapterPosition(Android.Views.View child) => _holders.FirstOrDefault(h => h.ItemView == child)?.AdapterPosition ?? -1;

        /// <summary>
        /// Every item is created and bound on each rebuild, with no view reuse or partial update.
        /// Each holder goes through detach and recycle, then a new holder is made per position. The
        /// library creates and binds only the items on screen and recycles their views.
        /// </summary>
        private void Rebuild()
        {
            foreach (var holder in _holders)
            {
                _adapter?.OnViewDetachedFromWindow(holder);
                _adapter?.OnViewRecycled(holder);
            }
            _holders.Clear();
            RemoveAllViews();
            if (_adapter == null)
                return;
            var count = _adapter.ItemCount;
            for (var position = 0; position < count; position++)
            {
                var viewType = _adapter.GetItemViewType(position);
                var holder = _adapter.OnCreateViewHolder(this, viewType);
                holder.ItemViewType = viewType;
                holder.AdapterPosition = position;
                _adapter.OnBindViewHolder(holder, position);
                _holders.Add(holder);
                AddView(holder.ItemView);
                _adapter.OnViewAttachedToWindow(holder);
            }
        }

        internal int LastPosition => _holders.Count - 1;

        public abstract class Adapter : Java.Lang.Object
        {
            private readonly List<AdapterDataObserver> _observers = new List<AdapterDataObserver>();

            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            /// <summary>
            /// In this stub the flag can be changed at any time and is never read. The library
            /// throws IllegalStateException if it is changed while observers are registered.
            /// </summary>
            public bool HasStableIds { get; set; }
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }

            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Add(observer);
            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Remove(observer);

            private void Changed()
            {
                foreach (var o in _observers.ToList())
                    o.OnChanged();
            }

            public void NotifyDataSetChanged() => Changed();
            /// <summary>
            /// Every item-level notification here rebuilds the whole list, as NotifyDataSetChanged
            /// does. The library updates and animates only the given positions.
            /// </summary>
            public void NotifyItemChanged(int position) => Changed();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed();
            public void NotifyItemInserted(int position) => Changed();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView) { ItemView = itemView ?? throw new IllegalArgumentException("itemView may not be null"); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public Android.Views.View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
            public int LayoutPosition => AdapterPosition;
            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            internal RecyclerView RecyclerView { get; set; }
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            protected OnScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        private sealed class DataObserver : AdapterDataObserver
        {
            private readonly RecyclerView _owner;
            public DataObserver(RecyclerView owner) { _owner = owner; }
            public override void OnChanged() => _owner.Rebuild();
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        /// <summary>
        /// reverseLayout is ignored in this stub. The library lays the items out from the end when
        /// it is true.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Orientation { get; set; }

        /// <summary>All items are laid out, so the last one is visible (-1 when there are none).</summary>
        public int FindLastVisibleItemPosition() => RecyclerView?.LastPosition ?? -1;
        /// <summary>
        /// Because all items are bound, this returns 0 whenever there is at least one item, and -1
        /// otherwise. The library returns the first item actually on screen.
        /// </summary>
        public int FindFirstVisibleItemPosition() => (RecyclerView?.LastPosition ?? -1) >= 0 ? 0 : -1;
    }

    /// <summary>The host types a query with SetQuery(text, submit), which reaches the query text listener.</summary>
    public class SearchView : LinearLayout
    {
        private IOnQueryTextListener _listener;

        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SearchView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Query { get; private set; } = "";
        public string QueryHint { get; set; }

        public void SetOnQueryTextListener(IOnQueryTextListener listener) => _listener = listener;

        public void SetQuery(string query, bool submit)
        {
            query = query ?? "";
            if (query != Query)
            {
                Query = query;
                _listener?.OnQueryTextChange(query);
            }
            // In this stub a submit with an empty query still reaches OnQueryTextSubmit. The
            // library submits only when the query is not empty.
            if (submit)
                _listener?.OnQueryTextSubmit(query);
        }

        public interface IOnQueryTextListener : IJavaObject
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SwitchCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Android.Support.Design.Widget
{
    using View = Android.Views.View;

    /// <summary>Tabs are child views (tap one to select it); SetupWithViewPager keeps tabs and pages in step.</summary>
    public class TabLayout : LinearLayout
    {
        private readonly List<Tab> _tabs = new List<Tab>();
        private Tab _selected;
        private ViewPager _pager;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TabLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int TabCount => _tabs.Count;
        public int SelectedTabPosition => _selected?.Position ?? -1;

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public Tab NewTab() => new Tab(this);
        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;

        public void AddTab(Tab tab)
        {
            tab.Position = _tabs.Count;
            _tabs.Add(tab);
            AddView(tab.View);
            if (_selected == null)
                SelectTab(tab);
        }

        public void RemoveAllTabs()
        {
            _tabs.Clear();
            RemoveAllViews();
            _selected = null;
        }

        /// <summary>
        /// Tabs are built once from the adapter's count and titles, and do not follow later adapter
        /// changes. The library rebuilds its tabs when the pager's adapter reports a change. Each
        /// call here adds one more PageSelected handler to the pager.
        /// </summary>
        public void SetupWithViewPager(ViewPager viewPager)
        {
            _pager = viewPager;
            RemoveAllTabs();
            if (viewPager?.Adapter == null)
                return;
            for (var i = 0; i < viewPager.Adapter.Count; i++)
                AddTab(NewTab().SetText(viewPager.Adapter.GetPageTitleFormatted(i)?.ToString()));
            SelectTab(GetTabAt(viewPager.CurrentItem));
            viewPager.PageSelected += (s, e) =>
            {
                var tab = GetTabAt(e.Position);
                if (tab != null && tab != _selected)
                    SelectTab(tab);
            };
        }

        internal void SelectTab(Tab tab)
        {
            if (tab == null)
                return;
            if (tab == _selected)
            {
                TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                return;
            }
            var old = _selected;
            _selected = tab;
            if (old != null)
                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (_pager != null && _pager.CurrentItem != tab.Position)
                _pager.CurrentItem = tab.Position;
        }

        public sealed class Tab : Java.Lang.Object
        {
            private readonly TabLayout _parent;

            internal Tab(TabLayout parent)
            {
                _parent = parent;
                View = new TabView(parent.Context, this);
            }

            internal TabView View { get; }
            public int Position { get; internal set; } = -1;
            public string Text => View.Label.Text;
            public Java.Lang.Object Tag { get; set; }
            public bool IsSelected => _parent._selected == this;
            internal int Icon { get; private set; }

            public Tab SetText(string text) { View.Label.Text = text; return this; }
            public Tab SetIcon(int resId) { Icon = resId; return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public void Select() => _parent.SelectTab(this);
        }

        internal sealed class TabView : LinearLayout
        {
            internal TabView(Context context, Tab tab) : base(context)
            {
                Label = new TextView(context);
                AddView(Label);
                Click += (s, e) => tab.Select();
            }

            internal TextView Label { get; }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public TabUnselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabReselectedEventArgs : EventArgs
        {
            public TabReselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }
    }
}
