// Stand-in for Android (Mono.Android), which these machines lack: Android.Widget, views that keep their state (text, checked, image, adapter items, selection) without rendering, and toasts kept for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>
    /// Keeps its text; every change, by code or by the host typing, runs the text watchers and the
    /// BeforeTextChanged / TextChanged / AfterTextChanged events as on a phone.
    /// </summary>
    public class TextView : View
    {
        private readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();
        private ICharSequence _text = new Java.Lang.String("");
        private IOnEditorActionListener _editorActionListener;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs == null)
                return;
            var text = attrs.GetAttributeValue(AndroidHost.AndroidNs, "text");
            if (text != null)
                _text = new Java.Lang.String(AndroidHost.Resources.ResolveText(text));
            var hint = attrs.GetAttributeValue(AndroidHost.AndroidNs, "hint");
            if (hint != null)
                Hint = AndroidHost.Resources.ResolveText(hint);
            var color = attrs.GetAttributeValue(AndroidHost.AndroidNs, "textColor");
            if (color != null && AndroidHost.Resources.TryResolveColor(color, out var c))
                CurrentTextColor = c;
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Text
        {
            get => _text.ToString();
            set => TextFormatted = new Java.Lang.String(value);
        }

        public ICharSequence TextFormatted
        {
            get => _text;
            set => ReplaceText(value ?? new Java.Lang.String(""));
        }

        public string Hint { get; set; }
        /// <summary>
        /// Starts at a fixed value whatever the theme, while Android takes a view's default text
        /// color from its theme and style.
        /// </summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        private void ReplaceText(ICharSequence text)
        {
            var old = _text;
            int before = old.Length(), after = text.Length();
            foreach (var w in _watchers.ToList())
                w.BeforeTextChanged(old, 0, before, after);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old.ToString(), 0, before, after));
            _text = text;
            OnTextReplaced();
            foreach (var w in _watchers.ToList())
                w.OnTextChanged(text, 0, before, after);
            TextChanged?.Invoke(this, new TextChangedEventArgs(text.ToString(), 0, before, after));
            // Watchers and AfterTextChanged get a fresh copy of the text, so edits made to it
            // never reach the view, unlike an Android EditText, which hands them its own Editable.
            var editable = new SpannableStringBuilder(text.ToString());
            foreach (var w in _watchers.ToList())
                w.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        internal virtual void OnTextReplaced() { }

        public void SetOnEditorActionListener(IOnEditorActionListener l) => _editorActionListener = l;

        /// <summary>The keyboard's action key (Done, Next...) pressed in this field.</summary>
        public void OnEditorAction(ImeAction actionCode)
        {
            if (_editorActionListener != null && _editorActionListener.OnEditorAction(this, actionCode, null))
                return;
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));
        }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }

        public void SetSelection(int index) => SetSelection(index, index);

        public void SetSelection(int start, int stop)
        {
            var length = TextFormatted.Length();
            // Throws System.IndexOutOfRangeException here, while Android throws
            // java.lang.IndexOutOfBoundsException, so a catch for
            // Java.Lang.IndexOutOfBoundsException will not see this one.
            if (start < 0 || start > length || stop < 0 || stop > length)
                throw new IndexOutOfRangeException("setSpan (" + start + " ... " + stop + ") ends beyond length " + length);
            SelectionStart = start;
            SelectionEnd = stop;
        }

        internal override void OnTextReplaced()
        {
            // Puts the cursor at the end of the new text, while Android's setText leaves an
            // EditText's cursor at position 0.
            SelectionStart = SelectionEnd = TextFormatted.Length();
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>A click toggles Checked (then runs the click handlers); a change raises CheckedChange.</summary>
    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _checked = attrs?.GetAttributeValue(AndroidHost.AndroidNs, "checked") == "true";
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            // Always returns true, while Android returns what View.performClick returns, that is
            // whether a click listener ran.
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Switch(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    /// <summary>Keeps what it shows: a drawable, and the source it came from (resource name or URL).</summary>
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs == null)
                return;
            var src = attrs.GetAttributeValue(AndroidHost.AndroidNs, "src");
            if (src != null)
                SetImageDrawable(AndroidHost.Resources.ResolveDrawable(src));
            var maxWidth = attrs.GetAttributeValue(AndroidHost.AndroidNs, "maxWidth");
            if (maxWidth != null)
                MaxWidth = AndroidHost.Resources.ResolveSize(maxWidth);
            var maxHeight = attrs.GetAttributeValue(AndroidHost.AndroidNs, "maxHeight");
            if (maxHeight != null)
                MaxHeight = AndroidHost.Resources.ResolveSize(maxHeight);
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int MaxWidth { get; set; } = int.MaxValue;
        public int MaxHeight { get; set; } = int.MaxValue;
        public Drawable Drawable { get; private set; }
        /// <summary>What the view shows: "@drawable/name", a URL or path loaded into it, or null (stand-in).</summary>
        public string ImageSource { get; internal set; }
        /// <summary>
        /// Null until SetScaleType is called, while an Android ImageView starts with FitCenter.
        /// </summary>
        internal ScaleType CurrentScaleType { get; private set; }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ImageSource = drawable?.ToString();
        }

        public void SetImageResource(int resId) => SetImageDrawable(resId == 0 ? null : new ResourceDrawable(resId));

        public void SetImageBitmap(Bitmap bm)
        {
            // Clears Drawable, while Android wraps the bitmap in a BitmapDrawable that the
            // Drawable property then returns.
            Drawable = null;
            ImageSource = bm == null ? null : "bitmap " + bm.Width + "x" + bm.Height;
        }

        public void SetScaleType(ScaleType scaleType) => CurrentScaleType = scaleType;

        public void BuildDrawingCache() { }

        /// <summary>
        /// BuildDrawingCache does nothing, and this returns a new blank bitmap sized to the
        /// drawable (1 by 1 without one), not the view's drawn pixels as on Android.
        /// </summary>
        public Bitmap GetDrawingCache(bool autoScale) => Bitmap.CreateBitmap(Drawable?.IntrinsicWidth > 0 ? Drawable.IntrinsicWidth : 1, Drawable?.IntrinsicHeight > 0 ? Drawable.IntrinsicHeight : 1, Bitmap.Config.Argb8888);

        /// <summary>
        /// Holds four scale types only, while Android's also has Center, Matrix, FitStart and
        /// FitEnd.
        /// </summary>
        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string _name;
            private ScaleType(string name) { _name = name; }
            public static ScaleType CenterCrop { get; } = new ScaleType("CenterCrop");
            public static ScaleType CenterInside { get; } = new ScaleType("CenterInside");
            public static ScaleType FitCenter { get; } = new ScaleType("FitCenter");
            public static ScaleType FitXy { get; } = new ScaleType("FitXy");
            public override string ToString() => _name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Stored as given, with none of the clamping to 0..Max that Android applies.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Year, Month and DayOfMonth start at zero, so reading DateTime before UpdateDate throws
        /// ArgumentOutOfRangeException, while an Android DatePicker starts on the current date.
        /// </summary>
        public int Year { get; private set; }
        /// <summary>Zero-based, as on Android.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }

        public DateTime DateTime
        {
            get => new DateTime(Year, Month + 1, DayOfMonth);
            set => UpdateDate(value.Year, value.Month - 1, value.Day);
        }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public virtual int GetItemViewType(int position) => 0;
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;

        public virtual void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var o in _observers.ToList())
                o.OnChanged();
        }

        public virtual void NotifyDataSetInvalidated()
        {
            foreach (var o in _observers.ToList())
                o.OnInvalidated();
        }
    }

    /// <summary>
    /// Shows every item of its adapter as a child view (no scrolling: all items are "on screen"), rebuilt
    /// when the adapter reports a change. A tap on an item raises ItemClick.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal abstract IAdapter RawAdapter { get; }

        public int Count => RawAdapter?.Count ?? 0;
        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter == null || position < 0 ? null : RawAdapter.GetItem(position);

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public virtual int GetPositionForView(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v.Parent == this)
                    return FirstVisiblePosition + IndexOfChild(v);
            }
            return InvalidPosition;
        }

        internal virtual int FirstVisiblePosition => 0;

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
                return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        internal bool PerformItemLongClick(View view, int position, long id)
        {
            if (ItemLongClick == null)
                return false;
            ItemLongClick(this, new ItemLongClickEventArgs(true, this, view, position, id));
            return true;
        }

        internal void RaiseItemSelected(View view, int position, long id) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));

        internal virtual void Populate()
        {
            RemoveAllViews();
            var adapter = RawAdapter;
            if (adapter == null)
                return;
            // Makes a child for every item and never passes a view to reuse (convertView is always
            // null), while an Android list only creates the rows on screen.
            for (var i = 0; i < adapter.Count; i++)
                AddView(adapter.GetView(i, null, this));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        private T _adapter;
        private readonly Observer _observer;

        protected AdapterView(Context context) : base(context) { _observer = new Observer(this); }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { _observer = new Observer(this); }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { _observer = new Observer(this); }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new Observer(this); }

        internal override IAdapter RawAdapter => _adapter;

        public virtual T Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.UnregisterDataSetObserver(_observer);
                _adapter = value;
                _adapter?.RegisterDataSetObserver(_observer);
                Populate();
            }
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly AdapterView _owner;
            public Observer(AdapterView owner) { _owner = owner; }
            public override void OnChanged() => _owner.Populate();
            public override void OnInvalidated() => _owner.Populate();
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>Shows its selected item; the host picks another with SetSelection(position), which raises ItemSelected.</summary>
    public class Spinner : AbsSpinner
    {
        private int _selected = InvalidPosition;

        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectedItemPosition => _selected;
        public Java.Lang.Object SelectedItem => GetItemAtPosition(_selected);
        internal override int FirstVisiblePosition => _selected;

        public void SetSelection(int position)
        {
            if (position < 0 || position >= Count || position == _selected)
                return;
            _selected = position;
            Populate();
            // ItemSelected is raised at once, inside this call and inside Populate, while Android
            // delivers the selection callback later, after layout.
            RaiseItemSelected(GetChildAt(0), position, RawAdapter.GetItemId(position));
        }

        internal override void Populate()
        {
            RemoveAllViews();
            var adapter = RawAdapter;
            if (adapter == null || adapter.Count == 0)
            {
                _selected = InvalidPosition;
                return;
            }
            var raise = _selected < 0 || _selected >= adapter.Count;
            if (raise)
                _selected = 0;
            AddView(adapter.GetView(_selected, null, this));
            if (raise)
                RaiseItemSelected(GetChildAt(0), _selected, adapter.GetItemId(_selected));
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>Shown toasts are kept in AndroidHost.Toasts.</summary>
    public class Toast : Java.Lang.Object
    {
        private Toast(Context context, string text, ToastLength duration)
        {
            Context = context;
            Text = text;
            Duration = duration;
        }

        public Context Context { get; }
        /// <summary>The message (stand-in: readable for the host).</summary>
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, context.Resources.GetString(resId), duration);

        public void SetText(string s) => Text = s;

        public void Show()
        {
            lock (AndroidHost.ShownToasts)
                AndroidHost.ShownToasts.Add(this);
        }

        /// <summary>
        /// Does nothing here, while Android hides the toast; a shown toast stays in
        /// AndroidHost.ShownToasts.
        /// </summary>
        public void Cancel() { }

        public override string ToString() => Text;
    }
}
