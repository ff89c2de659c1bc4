// Stand-in for Android (Mono.Android), which these machines lack: Android.Views (views keep their state; layouts and menus are inflated from the app's own XML files), Android.Util, Android.Text and Android.Graphics, without rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Java.Lang;

namespace Android.Util
{
    public class AndroidRuntimeException : RuntimeException
    {
        public AndroidRuntimeException(string message) : base(message) { }
    }

    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string PositionDescription { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        /// <summary>A null namespace matches the name in any namespace.</summary>
        string GetAttributeValue(string namespaceURI, string name);
    }

    /// <summary>The attributes of one layout or menu element, as written in the XML file.</summary>
    internal sealed class XmlAttributeSet : IAttributeSet
    {
        private readonly List<Tuple<string, string, string, string>> _attributes = new List<Tuple<string, string, string, string>>();

        internal XmlAttributeSet(XElement element, string file)
        {
            foreach (var a in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var ns = a.Name.NamespaceName;
                var prefix = ns.Length == 0 ? null : element.GetPrefixOfNamespace(a.Name.Namespace);
                _attributes.Add(Tuple.Create(ns, prefix, a.Name.LocalName, a.Value));
            }
            HasChildren = element.HasElements;
            var line = ((IXmlLineInfo)element).HasLineInfo() ? ((IXmlLineInfo)element).LineNumber : 0;
            PositionDescription = "XML file " + System.IO.Path.GetFileName(file) + " line #" + line;
        }

        internal bool HasChildren { get; }
        public int AttributeCount => _attributes.Count;
        public string PositionDescription { get; }
        public string GetAttributeName(int index) => _attributes[index].Item3;
        public string GetAttributeValue(int index) => _attributes[index].Item4;

        public string GetAttributeValue(string namespaceURI, string name)
            => _attributes.FirstOrDefault(a => a.Item3 == name && (namespaceURI == null || a.Item1 == namespaceURI))?.Item4;

        /// <summary>Keyed by "prefix:name" and by the bare name (the first one written wins).</summary>
        internal IReadOnlyDictionary<string, string> ToDictionary()
        {
            var d = new Dictionary<string, string>();
            foreach (var a in _attributes)
            {
                if (a.Item2 != null)
                    d[a.Item2 + ":" + a.Item3] = a.Item4;
                if (!d.ContainsKey(a.Item3))
                    d[a.Item3] = a.Item4;
            }
            return d;
        }
    }

    public enum DisplayMetricsDensity
    {
        Low = 120,
        Medium = 160,
        Default = 160,
        High = 240,
        Xhigh = 320,
        Xxhigh = 480,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These defaults are fixed at a 1080 by 1920 pixel screen with a density of 3, and nothing
        /// updates them. On a device, DisplayMetrics is filled from the actual display.
        /// </summary>
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xxhigh;
        public float ScaledDensity { get; set; } = 3f;
        public float Xdpi { get; set; } = 480f;
        public float Ydpi { get; set; } = 480f;
    }

    public static class Log
    {
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            // This always returns 0. Android's Log methods return the number of bytes written. The
            // line goes to System.Diagnostics.Trace rather than to logcat.
            System.Diagnostics.Trace.WriteLine(level + "/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Text
{
    public interface IEditable : ICharSequence
    {
        void Clear();
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    [Flags]
    public enum SpanTypes
    {
        Composing = 256,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        private readonly System.Text.StringBuilder _text = new System.Text.StringBuilder();
        private readonly List<Tuple<Java.Lang.Object, int, int>> _spans = new List<Tuple<Java.Lang.Object, int, int>>();

        public SpannableStringBuilder() { }
        public SpannableStringBuilder(string text) { _text.Append(text); }

        public SpannableStringBuilder Append(char text) { _text.Append(text); return this; }
        public SpannableStringBuilder Append(string text) { _text.Append(text); return this; }
        /// <summary>
        /// The span is only recorded, and the flags are ignored. Unlike Android, the recorded start
        /// and end are not checked against the text length, do not shift when text is appended or
        /// cleared, and cannot be read back through a GetSpans call.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => _spans.Add(Tuple.Create(what, start, end));
        public void Clear() { _text.Clear(); _spans.Clear(); }

        public char CharAt(int index) => _text[index];
        public int Length() => _text.Length;
        /// <summary>
        /// This returns a plain Java.Lang.String, so any spans are dropped. In Android, subSequence
        /// of a SpannableStringBuilder returns a new builder that keeps the spans covering that
        /// range.
        /// </summary>
        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(_text.ToString(start, end - start));
        public override string ToString() => _text.ToString();
        public IEnumerator<char> GetEnumerator() => _text.ToString().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(int color) { ForegroundColor = color; }
        public int ForegroundColor { get; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb) { _argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { _argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;
        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        public static Color Transparent => new Color(0x00FFFFFF);
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color DarkRed => new Color(unchecked((int)0xFF8B0000));
        public static Color DarkBlue => new Color(unchecked((int)0xFF00008B));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        private static readonly Dictionary<string, uint> _names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "black", 0xFF000000 }, { "darkgray", 0xFF444444 }, { "gray", 0xFF888888 }, { "lightgray", 0xFFCCCCCC },
            { "white", 0xFFFFFFFF }, { "red", 0xFFFF0000 }, { "green", 0xFF00FF00 }, { "blue", 0xFF0000FF },
            { "yellow", 0xFFFFFF00 }, { "cyan", 0xFF00FFFF }, { "magenta", 0xFFFF00FF }, { "transparent", 0 },
        };

        /// <summary>"#RRGGBB", "#AARRGGBB" or a colour name, as Android's Color.parseColor.</summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString[0] == '#')
            {
                var hex = colorString.Substring(1);
                if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
                    return new Color(unchecked((int)(hex.Length == 6 ? value | 0xFF000000 : value)));
                throw new IllegalArgumentException("Unknown color");
            }
            // The name table here has only twelve entries. Android's parseColor also accepts the
            // grey spellings (grey, lightgrey, darkgrey) and aqua, fuchsia, lime, maroon, navy,
            // olive, purple, silver and teal. In this stub those names throw
            // IllegalArgumentException.
            if (_names.TryGetValue(colorString, out var named))
                return new Color(unchecked((int)named));
            throw new IllegalArgumentException("Unknown color");
        }

        public override string ToString() => "#" + ((uint)_argb).ToString("X8");
    }

    public class Bitmap : Java.Lang.Object
    {
        private Bitmap(int width, int height)
        {
            if (width <= 0 || height <= 0)
                throw new IllegalArgumentException("width and height must be > 0");
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }
        /// <summary>The drawable last drawn on it, if any (stand-in: in place of pixels).</summary>
        internal string Content { get; set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height)
                throw new IllegalArgumentException("x + width must be <= bitmap.width()");
            return new Bitmap(width, height);
        }

        public void Recycle() => IsRecycled = true;

        /// <summary>No pixels are kept here, so nothing is written.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream) => true;

        public sealed class Config : Java.Lang.Object
        {
            private Config() { }
            public static Config Argb8888 { get; } = new Config();
            public static Config Rgb565 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat() { }
            public static CompressFormat Png { get; } = new CompressFormat();
            public static CompressFormat Jpeg { get; } = new CompressFormat();
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        internal Bitmap Bitmap { get; }

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Nothing is drawn, and the bitmap is left unchanged. Only ResourceDrawable.Draw leaves a
        /// trace on a bitmap, through its Content.
        /// </summary>
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Object
        {
            private TileMode() { }
            public static TileMode Clamp { get; } = new TileMode();
            public static TileMode Repeat { get; } = new TileMode();
            public static TileMode Mirror { get; } = new TileMode();
        }
    }

    public class BitmapShader : Shader
    {
        public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY) { }
    }

    public class Paint : Java.Lang.Object
    {
        private Shader _shader;

        public bool AntiAlias { get; set; }
        public Color Color { get; set; }

        public Shader SetShader(Shader shader) { _shader = shader; return shader; }
        /// <summary>
        /// The style argument is discarded, so a Paint keeps no style. In Android the style is
        /// stored and affects how shapes are drawn.
        /// </summary>
        public void SetStyle(Style style) { }

        public sealed class Style : Java.Lang.Object
        {
            private Style() { }
            public static Style Fill { get; } = new Style();
            public static Style Stroke { get; } = new Style();
            public static Style FillAndStroke { get; } = new Style();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        /// <summary>
        /// The bounds are ignored, and nothing stores them. In Android, SetBounds records the
        /// rectangle that Bounds later returns and that Draw paints into.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { }
        public abstract void Draw(Canvas canvas);
        public virtual Drawable Mutate() => this;
    }

    /// <summary>A drawable from the app's resources (stand-in: it knows its name, not its pixels).</summary>
    internal sealed class ResourceDrawable : Drawable
    {
        internal ResourceDrawable(int id) { Id = id; Name = AndroidHost.Resources.GetName("drawable", id) ?? AndroidHost.Resources.GetName("mipmap", id); }
        internal int Id { get; }
        internal string Name { get; }
        public override int IntrinsicWidth => 48;
        public override int IntrinsicHeight => 48;
        public override void Draw(Canvas canvas) => canvas.Bitmap.Content = ToString();
        public override string ToString() => "@drawable/" + (Name ?? Id.ToString());
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override void Draw(Canvas canvas) { }
        public override string ToString() => Color.ToString();
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
        Line = 2,
        Ring = 3,
    }

    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; }
        public float CornerRadius { get; private set; }
        /// <summary>The fill colour (stand-in: readable for the host).</summary>
        public Color Color { get; private set; }

        public void SetShape(ShapeType shape) => Shape = shape;
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetColor(int argb) => Color = new Color(argb);
        public override void Draw(Canvas canvas) { }
        public override string ToString() => Shape + " " + Color;
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        private InputMethodManager() { }

        /// <summary>Whether the soft keyboard is up (stand-in: readable for the host).</summary>
        public bool IsKeyboardShown { get; private set; }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var was = IsKeyboardShown;
            IsKeyboardShown = false;
            return was;
        }

        public bool ShowSoftInput(Views.View view, ShowFlags flags)
        {
            IsKeyboardShown = true;
            return true;
        }
    }
}

namespace Android.Views
{
    using Android.Views.InputMethods;

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public class InflateException : AndroidRuntimeException
    {
        public InflateException(string message) : base(message) { }
        /// <summary>
        /// The inner exception is folded into the message text and is not kept as the cause.
        /// Android's two-argument InflateException keeps the throwable as its cause.
        /// </summary>
        public InflateException(string message, System.Exception inner) : this(message + ": " + inner.Message) { }
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
    }

    public class View : Java.Lang.Object
    {
        private static readonly IBinder _windowToken = new Android.OS.Binder();
        private readonly Dictionary<int, Java.Lang.Object> _keyedTags = new Dictionary<int, Java.Lang.Object>();
        private EventHandler _click;
        private IOnClickListener _clickListener;
        private bool _focused;

        public View(Context context) : this(context, null) { }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr)
        {
            Context = context;
            AttributeSet = attrs;
            Attributes = (attrs as XmlAttributeSet)?.ToDictionary() ?? new Dictionary<string, string>();
            if (attrs == null)
                return;
            var id = attrs.GetAttributeValue(AndroidHost.AndroidNs, "id");
            if (id != null)
                Id = AndroidHost.Resources.ResolveIdAttribute(id);
            switch (attrs.GetAttributeValue(AndroidHost.AndroidNs, "visibility"))
            {
                case "gone": Visibility = ViewStates.Gone; break;
                case "invisible": Visibility = ViewStates.Invisible; break;
            }
            if (attrs.GetAttributeValue(AndroidHost.AndroidNs, "enabled") == "false")
                Enabled = false;
            if (attrs.GetAttributeValue(AndroidHost.AndroidNs, "clickable") == "true")
                Clickable = true;
            var background = attrs.GetAttributeValue(AndroidHost.AndroidNs, "background");
            if (background != null)
                Background = AndroidHost.Resources.ResolveDrawable(background);
            var width = attrs.GetAttributeValue(AndroidHost.AndroidNs, "layout_width");
            var height = attrs.GetAttributeValue(AndroidHost.AndroidNs, "layout_height");
            if (width != null || height != null)
                LayoutParameters = new ViewGroup.LayoutParams(AndroidHost.Resources.ResolveSize(width), AndroidHost.Resources.ResolveSize(height));
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Attributes = new Dictionary<string, string>();
        }

        public Context Context { get; }
        /// <summary>The XML attributes the view was inflated with, by "prefix:name" and by name (stand-in).</summary>
        public IReadOnlyDictionary<string, string> Attributes { get; }
        internal IAttributeSet AttributeSet { get; }

        public virtual int Id { get; set; } = -1;
        public IViewParent Parent { get; internal set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool IsAttachedToWindow { get; private set; }
        public IBinder WindowToken => IsAttachedToWindow ? _windowToken : null;
        public View RootView => Parent is View p ? p.RootView : this;

        public void SetTag(int key, Java.Lang.Object tag) => _keyedTags[key] = tag;
        public Java.Lang.Object GetTag(int key) => _keyedTags.TryGetValue(key, out var t) ? t : null;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new ResourceDrawable(resid);

        public event EventHandler Click
        {
            add { _click += value; Clickable = true; }
            remove { _click -= value; }
        }

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
            if (l != null)
                Clickable = true;
        }

        public bool HasOnClickListeners => _click != null || _clickListener != null;

        public virtual bool PerformClick()
        {
            if (!HasOnClickListeners)
                return false;
            _clickListener?.OnClick(this);
            _click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public event EventHandler<LongClickEventArgs> LongClick;

        public bool PerformLongClick()
        {
            if (LongClick == null)
                return false;
            var args = new LongClickEventArgs(true);
            LongClick(this, args);
            return args.Handled;
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) => Handled = handled;
            public bool Handled { get; set; }
        }

        public IOnFocusChangeListener OnFocusChangeListener { get; set; }
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool IsFocused => _focused;
        public virtual bool HasFocus => _focused;

        public bool RequestFocus()
        {
            if (!Focusable || Visibility != ViewStates.Visible)
                return false;
            if (_focused)
                return true;
            RootView.FindFocus()?.SetFocused(false);
            SetFocused(true);
            return true;
        }

        public void ClearFocus() => SetFocused(false);

        private void SetFocused(bool focused)
        {
            if (_focused == focused)
                return;
            _focused = focused;
            OnFocusChangeListener?.OnFocusChange(this, focused);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
        }

        public virtual View FindFocus() => _focused ? this : null;

        public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);

        /// <summary>Null when the tree has no such view; a view of another type fails as on a phone.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            var view = FindViewById(id);
            if (view == null)
                return null;
            return view as T ?? throw new InvalidCastException("Unable to convert instance of type '" + view.GetType().FullName + "' to type '" + typeof(T).FullName + "'.");
        }

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public bool Post(Action action)
        {
            Looper.MainLooper.Enqueue(action);
            return true;
        }

        public void Invalidate() { }
        public void RequestLayout() { }

        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnFinishInflate() { }

        internal void FinishInflate() => OnFinishInflate();

        internal virtual void DispatchAttachedToWindow()
        {
            IsAttachedToWindow = true;
            OnAttachedToWindow();
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            OnDetachedFromWindow();
            IsAttachedToWindow = false;
        }

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnFocusChangeListener : IJavaObject
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);

        /// <summary>
        /// Unlike Android, this does not give a child without LayoutParameters a default set from
        /// the group. The child's LayoutParameters stay null unless the child set them itself, for
        /// example from layout_width or layout_height in its XML.
        /// </summary>
        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null)
                throw new IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            // Any index below 0 or above the child count appends the child at the end. In Android,
            // a negative index appends, but an index greater than the child count throws
            // IndexOutOfBoundsException.
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
            child.Parent = this;
            if (IsAttachedToWindow)
                child.DispatchAttachedToWindow();
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void RemoveView(View view)
        {
            var index = _children.IndexOf(view);
            if (index >= 0)
                RemoveViewAt(index);
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            _children.RemoveAt(index);
            if (child.IsAttachedToWindow)
                child.DispatchDetachedFromWindow();
            child.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            while (_children.Count > 0)
                RemoveViewAt(_children.Count - 1);
        }

        public override bool HasFocus => base.HasFocus || _children.Any(c => c.HasFocus);

        public override View FindFocus() => base.FindFocus() ?? _children.Select(c => c.FindFocus()).FirstOrDefault(f => f != null);

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in _children.ToList())
                child.DispatchAttachedToWindow();
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in _children.ToList())
                child.DispatchDetachedFromWindow();
            base.DispatchDetachedFromWindow();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    /// <summary>
    /// Builds view trees from the app's layout files: a tag names the view class (Android's short names,
    /// qualified Java or .NET names, or [Register] names); the view is made by its (Context, IAttributeSet)
    /// constructor and reads its own attributes. A Factory2/Factory, if set, is asked first. A tag that
    /// names no known class becomes a plain ViewGroup (with children) or View.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly string[] _classPrefixes = { "android.widget.", "android.view.", "android.webkit." };

        protected internal LayoutInflater(Context context) { Context = context; }

        protected LayoutInflater(LayoutInflater original, Context newContext)
        {
            Context = newContext;
            Factory = original.Factory;
            Factory2 = original.Factory2;
        }

        public Context Context { get; }
        public IFactory Factory { get; set; }
        public IFactory2 Factory2 { get; set; }

        public static LayoutInflater From(Context context) => (LayoutInflater)context.GetSystemService(Content.Context.LayoutInflaterService);

        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(this, newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = AndroidHost.Resources.GetXmlFile("layout", resource);
            var element = XDocument.Load(file, LoadOptions.SetLineInfo).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root, file);
                return root;
            }
            var view = CreateViewFromTag(root, element, file);
            InflateChildren(element, view, file);
            view.FinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private void InflateChildren(XElement element, View parent, string file)
        {
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                if (name == "requestFocus" || name == "tag")
                    continue;
                var group = parent as ViewGroup ?? throw new InflateException(new XmlAttributeSet(child, file).PositionDescription + ": " + parent.GetType().Name + " cannot have children");
                if (name == "include")
                {
                    Include(child, group, file);
                    continue;
                }
                var view = CreateViewFromTag(group, child, file);
                InflateChildren(child, view, file);
                view.FinishInflate();
                group.AddView(view);
            }
        }

        private void Include(XElement include, ViewGroup parent, string file)
        {
            var layout = (string)include.Attribute("layout");
            var layoutId = layout == null ? 0 : AndroidHost.Resources.GetId("layout", layout.Substring(layout.IndexOf('/') + 1));
            if (layoutId == 0)
                throw new InflateException(new XmlAttributeSet(include, file).PositionDescription + ": You must specify a valid layout reference. The layout ID " + layout + " is not valid.");
            var includedFile = AndroidHost.Resources.GetXmlFile("layout", layoutId);
            var root = XDocument.Load(includedFile, LoadOptions.SetLineInfo).Root;
            if (root.Name.LocalName == "merge")
            {
                InflateChildren(root, parent, includedFile);
                return;
            }
            var view = CreateViewFromTag(parent, root, includedFile);
            // Only android:id and android:visibility on the include tag are carried over to the
            // included root. In Android, layout_width, layout_height and the other layout_
            // attributes on the include tag also replace the included root's layout parameters.
            var id = (string)include.Attribute(XName.Get("id", AndroidHost.AndroidNs));
            if (id != null)
                view.Id = AndroidHost.Resources.ResolveIdAttribute(id);
            switch ((string)include.Attribute(XName.Get("visibility", AndroidHost.AndroidNs)))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
                case "visible": view.Visibility = ViewStates.Visible; break;
            }
            InflateChildren(root, view, includedFile);
            view.FinishInflate();
            parent.AddView(view);
        }

        private View CreateViewFromTag(View parent, XElement element, string file)
        {
            var name = element.Name.LocalName;
            if (name == "view")
                name = (string)element.Attribute("class") ?? name;
            var attrs = new XmlAttributeSet(element, file);
            View view = null;
            if (Factory2 != null)
                view = Factory2.OnCreateView(parent, name, Context, attrs);
            else if (Factory != null)
                view = Factory.OnCreateView(name, Context, attrs);
            if (view == null)
                view = name.IndexOf('.') < 0 ? OnCreateView(parent, name, attrs) : CreateView(name, null, attrs);
            if (view == null)
                view = attrs.HasChildren ? new ViewGroup(Context, attrs) : new View(Context, attrs);
            return view;
        }

        /// <summary>Creates the view named (prefix + name); null when no loaded class has that name.</summary>
        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            var type = ViewTypes.Resolve((prefix ?? "") + name);
            return type == null ? null : ViewTypes.Instantiate(type, Context, attrs, name);
        }

        /// <summary>Short tag names: Android's widget and view packages, then any loaded view class of that name.</summary>
        protected virtual View OnCreateView(string name, IAttributeSet attrs)
        {
            foreach (var prefix in _classPrefixes)
            {
                var view = CreateView(name, prefix, attrs);
                if (view != null)
                    return view;
            }
            var type = ViewTypes.ResolveShort(name);
            return type == null ? null : ViewTypes.Instantiate(type, Context, attrs, name);
        }

        protected virtual View OnCreateView(View parent, string name, IAttributeSet attrs) => OnCreateView(name, attrs);

        public interface IFactory : IJavaObject
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }

        public interface IFactory2 : IFactory
        {
            View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
        }
    }

    /// <summary>Maps a layout tag to a loaded view type.</summary>
    internal static class ViewTypes
    {
        private static readonly Dictionary<string, Type> _resolved = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, Type> _byFullName;
        private static Dictionary<string, List<Type>> _byShortName;
        private static int _assemblyCount;

        private static void Index()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (_byFullName != null && assemblies.Length == _assemblyCount)
                return;
            _assemblyCount = assemblies.Length;
            _byFullName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            _byShortName = new Dictionary<string, List<Type>>(StringComparer.Ordinal);
            _resolved.Clear();
            foreach (var assembly in assemblies.OrderBy(a => a == typeof(View).Assembly ? 0 : 1))
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch { continue; }
                foreach (var type in types)
                {
                    if (!typeof(View).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericTypeDefinition)
                        continue;
                    var fullName = type.FullName.Replace('+', '.');
                    if (!_byFullName.ContainsKey(fullName))
                        _byFullName[fullName] = type;
                    var register = type.GetCustomAttribute<RegisterAttribute>(false)?.Name?.Replace('/', '.');
                    if (register != null && !_byFullName.ContainsKey(register))
                        _byFullName[register] = type;
                    if (!_byShortName.TryGetValue(type.Name, out var list))
                        _byShortName[type.Name] = list = new List<Type>();
                    list.Add(type);
                }
            }
        }

        private static string ToDotNetName(string javaName)
        {
            if (javaName.StartsWith("android.view.", StringComparison.Ordinal))
                return "Android.Views." + javaName.Substring("android.view.".Length);
            if (javaName.StartsWith("android.support.constraint.", StringComparison.Ordinal))
                return "Android.Support.Constraints." + javaName.Substring("android.support.constraint.".Length);
            if (javaName.StartsWith("com.google.android.gms.", StringComparison.Ordinal))
                return "Android.Gms." + javaName.Substring("com.google.android.gms.".Length);
            return javaName;
        }

        internal static Type Resolve(string name)
        {
            lock (_resolved)
            {
                Index();
                if (_resolved.TryGetValue(name, out var cached))
                    return cached;
                if (!_byFullName.TryGetValue(name, out var type))
                    _byFullName.TryGetValue(ToDotNetName(name), out type);
                return _resolved[name] = type;
            }
        }

        internal static Type ResolveShort(string name)
        {
            lock (_resolved)
            {
                Index();
                return _byShortName.TryGetValue(name, out var list) ? list[0] : null;
            }
        }

        internal static View Instantiate(Type type, Context context, IAttributeSet attrs, string name)
        {
            var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            if (ctor == null)
                throw new InflateException((attrs?.PositionDescription ?? name) + ": Error inflating class " + name + ": no (Context, IAttributeSet) constructor");
            try
            {
                return (View)ctor.Invoke(new object[] { context, attrs });
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException((attrs?.PositionDescription ?? name) + ": Error inflating class " + name, e.InnerException);
            }
        }

        internal static View CreateActionView(string name, Context context)
        {
            var type = Resolve(name) ?? ResolveShort(name);
            if (type == null)
                return null;
            var ctor = type.GetConstructor(new[] { typeof(Context) });
            return ctor != null ? (View)ctor.Invoke(new object[] { context }) : Instantiate(type, context, null, name);
        }
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        View ActionView { get; }
        IMenuItem SetTitle(ICharSequence title);
        IMenuItem SetTitle(int title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetActionView(View view);
        IMenuItem SetIcon(int iconRes);
    }

    public static class IMenuItemExtensions
    {
        public static IMenuItem SetTitle(this IMenuItem self, string title) => self.SetTitle(new Java.Lang.String(title));
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        void RemoveItem(int id);
        void Clear();
        int Size();
    }

    /// <summary>An options menu: items in the order they were added.</summary>
    internal sealed class MenuBuilder : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItemImpl> _items = new List<MenuItemImpl>();

        internal MenuBuilder(Context context) { Context = context; }

        internal Context Context { get; }

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItemImpl(itemId, groupId, order, title);
            var index = _items.FindIndex(i => i.Order > order);
            if (index < 0)
                _items.Add(item);
            else
                _items.Insert(index, item);
            return item;
        }

        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => _items[index];
        public void RemoveItem(int id) => _items.RemoveAll(i => i.ItemId == id);
        public void Clear() => _items.Clear();
        public int Size() => _items.Count;
    }

    internal sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        internal MenuItemImpl(int itemId, int groupId, int order, string title)
        {
            ItemId = itemId;
            GroupId = groupId;
            Order = order;
            TitleFormatted = title == null ? null : new Java.Lang.String(title);
        }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public ICharSequence TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public View ActionView { get; private set; }
        internal int Icon { get; private set; }

        public IMenuItem SetTitle(ICharSequence title) { TitleFormatted = title; return this; }
        public IMenuItem SetTitle(int title) { TitleFormatted = new Java.Lang.String(AndroidHost.Resources.ResolveText("@string/" + AndroidHost.Resources.GetName("string", title))); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = iconRes; return this; }
        public override string ToString() => TitleFormatted?.ToString();
    }

    /// <summary>Fills a menu from the app's Resources/menu files (id, title, visible, enabled, icon, actionViewClass).</summary>
    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { Context = context; }

        internal Context Context { get; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var file = AndroidHost.Resources.GetXmlFile("menu", menuRes);
            var root = XDocument.Load(file, LoadOptions.SetLineInfo).Root;
            foreach (var item in root.Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var attrs = new XmlAttributeSet(item, file);
                string Attr(string name) => attrs.GetAttributeValue(AndroidHost.AndroidNs, name) ?? attrs.GetAttributeValue(null, name);
                var id = Attr("id");
                // Only the enclosing group's id is taken from the group element. In Android, a
                // group's visible, enabled, orderInCategory and menuCategory attributes also apply
                // to its items, but this stub ignores them.
                var group = item.Parent?.Name.LocalName == "group" ? item.Parent.Attribute(XName.Get("id", AndroidHost.AndroidNs))?.Value : null;
                int.TryParse(Attr("orderInCategory"), out var order);
                var menuItem = menu.Add(group == null ? 0 : AndroidHost.Resources.ResolveIdAttribute(group),
                    id == null ? 0 : AndroidHost.Resources.ResolveIdAttribute(id), order, AndroidHost.Resources.ResolveText(Attr("title")));
                menuItem.SetVisible(Attr("visible") != "false");
                menuItem.SetEnabled(Attr("enabled") != "false");
                var icon = Attr("icon");
                if (icon != null && icon.StartsWith("@"))
                    menuItem.SetIcon(AndroidHost.Resources.GetId(icon.Substring(1, icon.IndexOf('/') - 1), icon.Substring(icon.IndexOf('/') + 1)));
                var actionViewClass = Attr("actionViewClass");
                if (actionViewClass != null)
                    menuItem.SetActionView(ViewTypes.CreateActionView(actionViewClass, Context));
            }
        }
    }
}
