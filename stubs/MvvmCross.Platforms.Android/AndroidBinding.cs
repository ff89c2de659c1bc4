// Replacement for MvvmCross's Android binding (not served here): binding inflation of layouts with MvxBind attributes, the list adapter and list item views, and the RecyclerView with its adapter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Core;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        View BindingInflate(int resourceId, ViewGroup viewGroup);

        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    /// <summary>
    /// A binding context that inflates layouts: every view of the inflated tree that carries an
    /// MvxBind attribute (written "local:MvxBind", "app:MvxBind" or "MvxBind") gets its bindings
    /// against this context's data context.
    /// </summary>
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context _context;

        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(source)
        {
            _context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return BindingInflate(resourceId, viewGroup, viewGroup != null);
        }

        /// <summary>
        /// As LayoutInflater.Inflate: with attachToRoot the view is added to viewGroup and
        /// viewGroup is returned, otherwise the inflated view.
        /// </summary>
        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflaterHolder?.LayoutInflater
                ?? LayoutInflater.From(_context ?? viewGroup?.Context ?? global::Android.App.Application.Context);
            var view = inflater.Inflate(resourceId, viewGroup, false);
            BindTree(view);
            if (attachToRoot && viewGroup != null)
            {
                viewGroup.AddView(view);
                return viewGroup;
            }

            return view;
        }

        private void BindTree(View view)
        {
            if (view == null)
                return;

            // The children the bindings add (a list's items) are bound by their own contexts.
            var group = view as ViewGroup;
            var children = Enumerable.Range(0, group?.ChildCount ?? 0).Select(i => group.GetChildAt(i)).ToList();
            var bindText = MvxAndroidAttributes.Read(view, "MvxBind");
            if (!string.IsNullOrWhiteSpace(bindText))
            {
                foreach (var description in MvxBindingDescription.Parse(bindText))
                    AddBinding(new MvxTargetBinding(view, description));
            }

            foreach (var child in children)
                BindTree(child);
        }
    }

    public static class MvxAndroidBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
        }

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToParent)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToParent);
        }
    }

    /// <summary>
    /// Reads the layout attributes the Android stand-in keeps on each view.
    /// </summary>
    public static class MvxAndroidAttributes
    {
        /// <summary>
        /// The value of the attribute whose name, less any "prefix:", is the given one; or null.
        /// </summary>
        public static string Read(View view, string name)
        {
            var attributes = view.Attributes;
            if (attributes == null)
                return null;

            foreach (var pair in attributes)
            {
                var key = pair.Key;
                var colon = key.IndexOf(':');
                if ((colon < 0 ? key : key.Substring(colon + 1)) == name)
                    return pair.Value;
            }

            return null;
        }

        /// <summary>
        /// The id of "@layout/name" in the app's Resource.Layout class (the setup's assembly); 0
        /// when there is none.
        /// </summary>
        public static int ReadLayoutId(View view, string name)
        {
            var value = Read(view, name);
            const string prefix = "@layout/";
            if (value == null || !value.StartsWith(prefix, StringComparison.Ordinal))
                return 0;

            var layoutName = value.Substring(prefix.Length);
            foreach (var assembly in MvxAndroidSetupSingleton.ResourceAssemblies())
            {
                var layoutType = assembly.GetTypes().FirstOrDefault(t => t.Name == "Layout" && t.DeclaringType?.Name == "Resource");
                var field = layoutType?.GetField(layoutName, BindingFlags.Public | BindingFlags.Static);
                if (field != null)
                    return (int)field.GetValue(null);
            }

            return 0;
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    using MvvmCross.Binding.Bindings.Target;

    /// <summary>
    /// Base of a custom binding target on a view: SetValueImpl gets the view and the bound value.
    /// </summary>
    public abstract class MvxAndroidTargetBinding<TTarget, TValue> : IMvxTargetBinding
        where TTarget : class
    {
        protected MvxAndroidTargetBinding(TTarget target)
        {
            Target = target;
        }

        protected TTarget Target { get; }

        public Type TargetValueType => typeof(TValue);

        public void SetValue(object value)
        {
            SetValueImpl(Target, (TValue)value);
        }

        protected abstract void SetValueImpl(TTarget target, TValue value);
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    /// <summary>
    /// The view of one list item: its template inflated with bindings against the item.
    /// </summary>
    public class MvxListItemView : IMvxBindingContextOwner, IMvxDataConsumer
    {
        private static readonly ConditionalWeakTable<View, MvxListItemView> _byContent = new ConditionalWeakTable<View, MvxListItemView>();

        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, ViewGroup parent, int templateId)
        {
            var bindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
            BindingContext = bindingContext;
            TemplateId = templateId;
            Content = bindingContext.BindingInflate(templateId, parent, false);
            if (Content != null)
                _byContent.Add(Content, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public View Content { get; }

        public int TemplateId { get; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>
        /// The item view whose content is this view, if any.
        /// </summary>
        public static MvxListItemView ForContent(View content)
        {
            return content != null && _byContent.TryGetValue(content, out var itemView) ? itemView : null;
        }
    }

    /// <summary>
    /// A list adapter over ItemsSource: each item gets its template (ItemTemplateId) inflated and
    /// bound to it; a reused view is rebound to the new item. A change of an observable source
    /// notifies the list.
    /// </summary>
    public class MvxAdapter : BaseAdapter
    {
        private readonly Context _context;
        private IEnumerable _itemsSource;
        private IDisposable _subscription;

        public MvxAdapter(Context context)
            : this(context, MvxAndroidBindingContextHelpers.Current(context))
        {
        }

        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            _context = context;
            BindingContext = bindingContext;
        }

        protected MvxAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public IMvxAndroidBindingContext BindingContext { get; }

        public int ItemTemplateId { get; set; }

        public ICommand ItemClick { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                    return;

                _subscription?.Dispose();
                _itemsSource = value;
                _subscription = MvxDisposable.ObserveItems(value, NotifyDataSetChanged);
                NotifyDataSetChanged();
            }
        }

        public override int Count => _itemsSource?.Count() ?? 0;

        public object GetRawItem(int position)
        {
            return _itemsSource?.ElementAt(position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return new MvxJavaContainer(GetRawItem(position));
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent, ItemTemplateId);
        }

        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            var item = GetRawItem(position);
            var reused = MvxListItemView.ForContent(convertView);
            if (reused != null && reused.TemplateId == templateId)
            {
                reused.DataContext = item;
                return reused.Content;
            }

            var itemView = new MvxListItemView(_context ?? parent?.Context, BindingContext?.LayoutInflaterHolder, item, parent, templateId);
            return itemView.Content;
        }
    }

    /// <summary>
    /// A list item handed to Java as an object.
    /// </summary>
    public class MvxJavaContainer : Java.Lang.Object
    {
        public MvxJavaContainer(object value)
        {
            Object = value;
        }

        public object Object { get; }
    }

    internal sealed class MvxDisposable : IDisposable
    {
        private Action _dispose;

        public MvxDisposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            _dispose?.Invoke();
            _dispose = null;
        }

        /// <summary>
        /// Calls changed on the main loop at each change of an observable item source, until
        /// disposed; null for a source that is not observable.
        /// </summary>
        public static IDisposable ObserveItems(IEnumerable items, Action changed)
        {
            if (!(items is INotifyCollectionChanged observable))
                return null;

            NotifyCollectionChangedEventHandler handler = (s, e) => MvvmCross.Binding.MvxUiThread.Run(changed);
            observable.CollectionChanged += handler;
            return new MvxDisposable(() => observable.CollectionChanged -= handler);
        }
    }

    internal static class MvxAndroidBindingContextHelpers
    {
        /// <summary>
        /// The binding context of the context when it owns one (an Mvx activity), else a new one.
        /// </summary>
        public static IMvxAndroidBindingContext Current(Context context)
        {
            return (context as IMvxBindingContextOwner)?.BindingContext as IMvxAndroidBindingContext
                ?? new MvxAndroidBindingContext(context, context as IMvxLayoutInflaterHolder);
        }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.Views;

    public interface IMvxRecyclerAdapter
    {
        IEnumerable ItemsSource { get; set; }

        int ItemTemplateId { get; set; }

        ICommand ItemClick { get; set; }
    }

    /// <summary>
    /// Holds the list state of a <see cref="MvxRecyclerView"/>: the items, their template and the
    /// command run when an item is tapped. Any change of the items (or of an observable source)
    /// makes the view rebuild its item views.
    /// </summary>
    public class MvxRecyclerAdapter : IMvxRecyclerAdapter
    {
        private IEnumerable _itemsSource;
        private IDisposable _subscription;
        private int _itemTemplateId;

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext = null)
        {
            BindingContext = bindingContext;
        }

        public IMvxAndroidBindingContext BindingContext { get; }

        internal event EventHandler DataSetChanged;

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                    return;

                _subscription?.Dispose();
                _itemsSource = value;
                _subscription = MvxDisposable.ObserveItems(value, NotifyDataSetChanged);
                NotifyDataSetChanged();
            }
        }

        public int ItemTemplateId
        {
            get => _itemTemplateId;
            set
            {
                _itemTemplateId = value;
                NotifyDataSetChanged();
            }
        }

        public ICommand ItemClick { get; set; }

        public int ItemCount => _itemsSource?.Count() ?? 0;

        public object GetItem(int position)
        {
            return _itemsSource?.ElementAt(position);
        }

        public void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A RecyclerView bound through its adapter: ItemsSource, ItemTemplateId (the layout's
    /// "MvxItemTemplate" attribute, "@layout/name"), ItemClick and ItemLongClick. With no rendering
    /// here, the view itself holds one child per item: the template inflated and bound to the item,
    /// whose Click runs ItemClick and LongClick ItemLongClick with the item.
    /// </summary>
    public class MvxRecyclerView : global::Android.Support.V7.Widget.RecyclerView
    {
        private IMvxRecyclerAdapter _adapter;

        public MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0, new MvxRecyclerAdapter())
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : this(context, attrs, defStyle, new MvxRecyclerAdapter())
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle)
        {
            Adapter = adapter;
        }

        public new IMvxRecyclerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is MvxRecyclerAdapter old)
                    old.DataSetChanged -= OnDataSetChanged;

                var itemsSource = _adapter?.ItemsSource;
                var itemClick = _adapter?.ItemClick;
                _adapter = value;
                if (_adapter == null)
                    return;

                if (_adapter is MvxRecyclerAdapter current)
                    current.DataSetChanged += OnDataSetChanged;
                if (_adapter.ItemsSource == null && itemsSource != null)
                    _adapter.ItemsSource = itemsSource;
                if (_adapter.ItemClick == null)
                    _adapter.ItemClick = itemClick;
                Refresh();
            }
        }

        [MvvmCross.Binding.Attributes.MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateId ?? 0;
            set => Adapter.ItemTemplateId = value;
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set => Adapter.ItemClick = value;
        }

        public ICommand ItemLongClick { get; set; }

        private void OnDataSetChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Rebuilds the item views from the adapter's items.
        /// </summary>
        private void Refresh()
        {
            RemoveAllViews();
            var items = Adapter?.ItemsSource;
            if (items == null)
                return;

            var templateId = Adapter.ItemTemplateId;
            if (templateId == 0)
            {
                // Setting the template from the layout refreshes again, with it.
                templateId = MvxAndroidAttributes.ReadLayoutId(this, "MvxItemTemplate");
                if (templateId != 0)
                    Adapter.ItemTemplateId = templateId;
                return;
            }

            var holder = (Adapter as MvxRecyclerAdapter)?.BindingContext?.LayoutInflaterHolder ?? Context as IMvxLayoutInflaterHolder;
            List<object> snapshot;
            try
            {
                snapshot = items.Cast<object>().ToList();
            }
            catch (InvalidOperationException)
            {
                // Changed meanwhile on another thread: that change's own notice refreshes again.
                return;
            }

            foreach (var item in snapshot)
            {
                var itemView = new MvxListItemView(Context, holder, item, this, templateId);
                var content = itemView.Content;
                content.Click += (s, e) =>
                {
                    var command = Adapter?.ItemClick;
                    if (command != null && command.CanExecute(item))
                        command.Execute(item);
                };
                content.LongClick += (s, e) =>
                {
                    if (ItemLongClick != null && ItemLongClick.CanExecute(item))
                        ItemLongClick.Execute(item);
                };
                AddView(content);
            }
        }
    }
}
