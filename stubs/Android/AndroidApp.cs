// Stand-in for Android (Mono.Android), which these machines lack: Android.App, Android.Content (.PM, .Res), Android.OS, Android.Preferences, Android.Provider, Android.Net and Android.Database, with the Activity/Service lifecycle, SharedPreferences in a file, dialogs and notifications kept for the host.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) foreach (var kv in b._values) _values[kv.Key] = kv.Value; }

        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;
        public void PutInt(string key, int value) => _values[key] = value;
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public void PutBoolean(string key, bool value) => _values[key] = value;
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => _values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
        public void PutAll(Bundle bundle) { foreach (var kv in bundle._values) _values[kv.Key] = kv.Value; }
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public void Remove(string key) => _values.Remove(key);
        public ICollection<string> KeySet() => _values.Keys.ToList();
        public int Size() => _values.Count;
        public bool IsEmpty => _values.Count == 0;
        internal object GetValue(string key) => _values.TryGetValue(key, out var v) ? v : null;
        public override string ToString() => "Bundle[{" + string.Join(", ", _values.Select(kv => kv.Key + "=" + kv.Value)) + "}]";
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports P and release "9", whatever machine runs the code. On a device these
            /// are the device's own values.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Release => "9";
        }
    }

    public interface IBinder : IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>
    /// The main thread's message queue. The host binds it to its thread and pumps it (AndroidHost.RunPending /
    /// RunUntilIdle); until a thread is bound, posted work runs at once on the caller's thread.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Looper _main = new Looper();
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _threadId;

        private Looper() { }

        public static Looper MainLooper => _main;
        /// <summary>
        /// Only this single looper exists here. MyLooper gives it on the bound thread, or on any
        /// thread while none is bound, and null elsewhere. On Android, each thread that has
        /// prepared a looper owns its own.
        /// </summary>
        public static Looper MyLooper() => _main.IsCurrentThread ? _main : null;
        public bool IsCurrentThread => _threadId == 0 || _threadId == Environment.CurrentManagedThreadId;

        internal bool IsBound => _threadId != 0;
        internal void BindToCurrentThread() => _threadId = Environment.CurrentManagedThreadId;

        internal void Enqueue(Action action)
        {
            // While no thread is bound, the action runs at once on the caller's thread, inside
            // Post. Android's Handler.post never runs the action before it returns.
            if (_threadId == 0)
                action();
            else
                _queue.Add(action);
        }

        internal void Clear()
        {
            while (_queue.TryTake(out _)) { }
        }

        internal bool RunOne(int waitMilliseconds)
        {
            if (!_queue.TryTake(out var action, waitMilliseconds))
                return false;
            action();
            return true;
        }
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// This constructor always uses the main looper. Android's no-argument Handler uses the
        /// calling thread's looper and throws on a thread that has none.
        /// </summary>
        public Handler() : this(Looper.MainLooper) { }
        /// <summary>
        /// A null looper falls back to the main looper here, whereas Android's Handler throws.
        /// </summary>
        public Handler(Looper looper) { Looper = looper ?? Looper.MainLooper; }
        public Looper Looper { get; }

        public bool Post(Action action) { Looper.Enqueue(action); return true; }

        public bool PostDelayed(Action action, long delayMillis)
        {
            // The delay runs as a timer task. So while no thread is bound, the action runs on a
            // thread-pool thread once the delay is over. On Android it always runs on the
            // handler's looper thread.
            Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => Looper.Enqueue(action));
            return true;
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _value;
        private Uri(string value) { _value = value; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme => _value.Contains(":") ? _value.Substring(0, _value.IndexOf(':')) : null;
        public override string ToString() => _value;
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum ConfigChanges
    {
        Locale = 4,
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenSize = 1024,
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        /// <summary>
        /// This is the same instance as the app's resources, so app resource ids resolve through
        /// it. Android's system resources hold only the framework's own resources.
        /// </summary>
        public static Resources System => Instance;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// The string (or colour, dimension...) value of a resource from the values XML files; colours
        /// come back as "#aarrggbb" as on a phone.
        /// </summary>
        public string GetString(int id)
        {
            foreach (var type in new[] { "string", "color", "dimen", "integer", "bool" })
            {
                var name = AndroidHost.Resources.GetName(type, id);
                if (name != null)
                {
                    var value = AndroidHost.Resources.GetValue(type, name);
                    if (value != null)
                        return value;
                }
            }
            throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        /// <summary>
        /// Formats with .NET placeholders such as {0}. Android formats with Java specifiers such as
        /// %1$s or %d, which this method leaves in the text unchanged.
        /// </summary>
        public string GetString(int id, params object[] formatArgs) => string.Format(GetString(id), formatArgs);

        /// <summary>"name", "type/name" or "package:type/name"; 0 when there is no such resource.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name))
                return 0;
            name = name.TrimStart('@').Replace("+", "");
            var colon = name.IndexOf(':');
            if (colon >= 0)
                name = name.Substring(colon + 1);
            var slash = name.IndexOf('/');
            if (slash >= 0)
            {
                defType = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            // Neither the package part of name nor defPackage is used here, whereas Android looks
            // the identifier up in the given package.
            return AndroidHost.Resources.GetId(defType, name);
        }

        public class NotFoundException : Android.Util.AndroidRuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    /// <summary>Attribute values of one element for a styleable group (index i is the attr at styleable[i]).</summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly string[] _values;

        internal TypedArray(string[] values) { _values = values; }

        public int Length() => _values.Length;
        public bool HasValue(int index) => index >= 0 && index < _values.Length && _values[index] != null;
        public string GetString(int index) => HasValue(index) ? AndroidHost.Resources.ResolveText(_values[index]) : null;
        public bool GetBoolean(int index, bool defValue) => HasValue(index) && bool.TryParse(AndroidHost.Resources.ResolveText(_values[index]), out var b) ? b : defValue;
        public int GetInt(int index, int defValue) => HasValue(index) && int.TryParse(AndroidHost.Resources.ResolveText(_values[index]), out var i) ? i : defValue;
        /// <summary>"@type/name" as its resource id.</summary>
        public int GetResourceId(int index, int defValue)
        {
            if (!HasValue(index) || !_values[index].StartsWith("@"))
                return defValue;
            var id = Resources.Instance.GetIdentifier(_values[index], null, null);
            return id == 0 ? defValue : id;
        }

        /// <summary>
        /// This does nothing, so the array can still be read after Recycle. Android's TypedArray
        /// throws when it is used, or recycled again, after Recycle.
        /// </summary>
        public void Recycle() { }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";

        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Context ApplicationContext => Android.App.Application.Context;
        public virtual Resources Resources => Resources.Instance;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        /// <summary>The app's private files folder ({DataDirectory}/files), created when asked for.</summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(Directory.CreateDirectory(Path.Combine(AndroidHost.DataDirectory, "files")).FullName);
        public virtual Looper MainLooper => Looper.MainLooper;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService: return Android.App.NotificationManager.Instance;
                case InputMethodService: return Android.Views.InputMethods.InputMethodManager.Instance;
                case LayoutInflaterService: return this is Android.App.Activity a ? a.LayoutInflater : new LayoutInflater(this);
                default: return null;
            }
        }

        /// <summary>Outside an activity the intent must carry NewTask, as on a phone.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if ((intent.Flags & ActivityFlags.NewTask) == 0)
                throw new AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            Android.App.ActivityThread.StartActivity(null, intent, -1);
        }

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual ComponentName StartService(Intent service) => Android.App.ActivityThread.StartService(service);

        public virtual void SendBroadcast(Intent intent) => Android.App.ActivityThread.SendBroadcast(intent);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        /// <summary>
        /// Only values written on the element itself are read. Android also fills attributes from
        /// the style, the default style and the theme, and none of these are consulted here.
        /// </summary>
        public Android.Content.Res.TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            var values = new string[attrs?.Length ?? 0];
            for (var i = 0; i < values.Length; i++)
            {
                var name = AndroidHost.Resources.GetName("attr", attrs[i]);
                values[i] = name == null ? null : set?.GetAttributeValue(null, name);
            }
            return new Android.Content.Res.TypedArray(values);
        }

        public string GetString(int resId) => Resources.GetString(resId);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context @base) { BaseContext = @base; }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context @base) => BaseContext = @base;

        internal void Attach(Context @base) => AttachBaseContext(@base);
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x00008000,
        NoAnimation = 0x00010000,
        ReorderToFront = 0x00020000,
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000,
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, Type cls)
        {
            Type = cls;
            PackageName = pkg?.PackageName ?? AndroidHost.PackageName;
        }

        internal Type Type { get; }
        public string PackageName { get; }
        /// <summary>
        /// Gives the .NET full type name. On Android, the class name is that of the generated Java
        /// class, which need not be the same.
        /// </summary>
        public string ClassName => Type.FullName;
    }

    public class Intent : Java.Lang.Object
    {
        private Bundle _extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent o)
        {
            Action = o.Action;
            Component = o.Component;
            Flags = o.Flags;
            if (o._extras != null)
                _extras = new Bundle(o._extras);
        }

        public string Action { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        private Bundle Ensure() => _extras ?? (_extras = new Bundle());
        public Intent PutExtra(string name, string value) { Ensure().PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Ensure().PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Ensure().PutBoolean(name, value); return this; }
        public Intent PutExtras(Bundle extras) { Ensure().PutAll(extras); return this; }

        public bool HasExtra(string name) => _extras?.ContainsKey(name) ?? false;
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => _extras?.GetInt(name, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras?.GetBoolean(name, defaultValue) ?? defaultValue;

        public override string ToString() => "Intent { act=" + Action + " cmp=" + Component?.ClassName + " flg=" + Flags + " " + _extras + " }";
    }

    public class ActivityNotFoundException : AndroidRuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract void OnReceive(Context context, Intent intent);
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public interface ISharedPreferences : IJavaObject
    {
        string GetString(string key, string defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        void Apply();
        bool Commit();
    }

    /// <summary>
    /// Preferences kept in {AndroidHost.DataDirectory}/shared_prefs/{name}.xml in Android's own format, so
    /// values survive a restart of the app.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> _byName = new Dictionary<string, SharedPreferences>();
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly string _path;

        private SharedPreferences(string path)
        {
            _path = path;
            if (File.Exists(path))
            {
                foreach (var e in XDocument.Load(path).Root.Elements("string"))
                    _values[(string)e.Attribute("name")] = e.Value;
            }
        }

        internal static SharedPreferences Get(string name)
        {
            var path = Path.Combine(AndroidHost.DataDirectory, "shared_prefs", name + ".xml");
            lock (_byName)
            {
                if (!_byName.TryGetValue(path, out var prefs))
                    _byName[path] = prefs = new SharedPreferences(path);
                return prefs;
            }
        }

        public string GetString(string key, string defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var v) ? v : defValue;
        }

        public bool Contains(string key)
        {
            lock (_values)
                return _values.ContainsKey(key);
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private bool Save(Dictionary<string, string> puts, HashSet<string> removes)
        {
            lock (_values)
            {
                foreach (var key in removes)
                    _values.Remove(key);
                foreach (var kv in puts)
                    _values[kv.Key] = kv.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XElement("map", _values.Select(kv => new XElement("string", new XAttribute("name", kv.Key), kv.Value))));
                var temp = _path + ".tmp";
                doc.Save(temp);
                if (File.Exists(_path))
                    File.Delete(_path);
                File.Move(temp, _path);
                return true;
            }
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _owner;
            private readonly Dictionary<string, string> _puts = new Dictionary<string, string>();
            private readonly HashSet<string> _removes = new HashSet<string>();

            /// <summary>
            /// The editor keeps its puts and removes after Apply or Commit, so calling either again
            /// applies them a second time. On Android, a commit clears the editor's pending
            /// changes.
            /// </summary>
            public Editor(SharedPreferences owner) { _owner = owner; }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                if (value == null)
                    return Remove(key);
                _puts[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                _puts.Remove(key);
                _removes.Add(key);
                return this;
            }

            /// <summary>
            /// Writes the file before returning, just as Commit does. Android's apply changes
            /// memory at once and writes the file later in the background.
            /// </summary>
            public void Apply() => _owner.Save(_puts, _removes);
            public bool Commit() => _owner.Save(_puts, _removes);
        }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
            => (context ?? Android.App.Application.Context).GetSharedPreferences(AndroidHost.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>android_id is a 16-hex-digit id, stable for this machine and package.</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                // Every name other than android_id gives null here, while Android also answers the
                // other secure settings.
                if (name != AndroidId)
                    return null;
                return AndroidHost.StableHex(Environment.MachineName + "/" + AndroidHost.PackageName, 16);
            }
        }
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    /// <summary>
    /// ActivityThread reads Label, LaunchMode and NoHistory from this attribute each time it
    /// launches an activity. With Xamarin.Android, the attribute instead feeds the manifest that is
    /// generated at build time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public int Priority { get; set; }
    }

    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        internal static readonly LooperSynchronizationContext Instance = new LooperSynchronizationContext();

        public override void Post(SendOrPostCallback d, object state) => Looper.MainLooper.Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Looper.MainLooper.Enqueue(() =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public class Application : ContextWrapper
    {
        private static Application _current;
        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() : base((Context)null) { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The running application (a plain one until the host starts the app's own).</summary>
        public static Context Context => Current;

        internal static Application Current
        {
            get => _current ?? (_current = new Application());
            set => _current = value;
        }

        public static SynchronizationContext SynchronizationContext => LooperSynchronizationContext.Instance;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Remove(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in _callbacks.ToList())
                call(callback);
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base((Context)null) { }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>The activity's window: DecorView holds the content frame (Android.Resource.Id.Content).</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            DecorView = new FrameLayout(context);
            var content = new FrameLayout(context) { Id = Android.Resource.Id.Content };
            ((FrameLayout)DecorView).AddView(content);
            Content = content;
        }

        public View DecorView { get; }
        internal FrameLayout Content { get; }
        public View CurrentFocus => DecorView.FindFocus();
    }

    public class Activity : ContextThemeWrapper
    {
        private Window _window;
        private LayoutInflater _layoutInflater;
        private MenuInflater _menuInflater;
        private bool _menuInvalidated;

        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Intent Intent { get; set; }
        public Application Application { get; internal set; }
        public virtual string Title { get; set; }
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        public Window Window => _window ?? (_window = new Window(this));
        public virtual LayoutInflater LayoutInflater => _layoutInflater ?? (_layoutInflater = new LayoutInflater(this));
        public virtual MenuInflater MenuInflater => _menuInflater ?? (_menuInflater = new MenuInflater(this));
        public View CurrentFocus => Window.CurrentFocus;

        // Lifecycle state, driven by ActivityThread.
        internal bool IsCreated, IsStarted, IsResumed;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<Action> PendingResults = new List<Action>();
        internal MenuBuilder OptionsMenu;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            // This also records the activity in the CurrentActivity plugin, which Android's
            // Activity.onCreate never touches. OnResume does the same.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() => Application?.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }

        protected virtual void OnResume()
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            Application?.Dispatch(c => c.OnActivityResumed(this));
        }

        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => Application?.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application?.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Application?.Dispatch(c => c.OnActivityDestroyed(this));
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformPostCreate(Bundle b) => OnPostCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { OnResume(); OnPostResume(); }
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent i) => OnNewIntent(i);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>The activity first, then its fragments, as on a phone.</summary>
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item)
            => OnOptionsItemSelected(item) || DispatchFragmentsOptionsItemSelected(item);

        public virtual void OnBackPressed() => Finish();

        public virtual void InvalidateOptionsMenu()
        {
            if (_menuInvalidated)
                return;
            _menuInvalidated = true;
            Looper.MainLooper.Enqueue(() =>
            {
                _menuInvalidated = false;
                if (IsResumed)
                    RebuildOptionsMenu();
            });
        }

        internal void RebuildOptionsMenu()
        {
            var menu = new MenuBuilder(this);
            var show = OnCreateOptionsMenu(menu);
            DispatchFragmentsCreateOptionsMenu(menu);
            OnPrepareOptionsMenu(menu);
            DispatchFragmentsPrepareOptionsMenu(menu);
            OptionsMenu = show || menu.Size() > 0 ? menu : null;
        }

        internal virtual void DispatchFragmentsCreateOptionsMenu(IMenu menu) { }
        internal virtual void DispatchFragmentsPrepareOptionsMenu(IMenu menu) { }
        internal virtual bool DispatchFragmentsOptionsItemSelected(IMenuItem item) => false;

        public virtual void SetContentView(int layoutResID)
        {
            Window.Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Looper.MainLooper.Enqueue(() => ActivityThread.FinishNow(this));
        }

        public override void StartActivity(Intent intent) => StartActivityForResult(intent, -1);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityThread.StartActivity(this, intent, requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Enqueue(action);
        }
    }

    /// <summary>Android's side of activities, services and broadcasts: the back stack and the lifecycle calls.</summary>
    internal static class ActivityThread
    {
        internal static readonly List<Activity> Stack = new List<Activity>();
        private static readonly Dictionary<Type, Service> _services = new Dictionary<Type, Service>();
        private static int _startId;

        internal static Activity Top => Stack.LastOrDefault();

        internal static void StartActivity(Activity source, Intent intent, int requestCode)
        {
            var type = intent?.Component?.Type;
            // Only explicit intents that name an Activity type are launched. An intent that
            // carries only an action throws here, where Android would search for an activity with
            // a matching intent filter.
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            var launched = new Intent(intent);
            Looper.MainLooper.Enqueue(() => Launch(type, launched, source, requestCode));
        }

        private static void Launch(Type type, Intent intent, Activity source, int requestCode)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var singleTop = (intent.Flags & ActivityFlags.SingleTop) != 0 || attribute?.LaunchMode == LaunchMode.SingleTop;

            if ((intent.Flags & (ActivityFlags.ClearTask | ActivityFlags.NewTask)) == (ActivityFlags.ClearTask | ActivityFlags.NewTask))
            {
                foreach (var a in Stack.AsEnumerable().Reverse().ToList())
                    Destroy(a);
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Stack.LastOrDefault(a => a.GetType() == type);
                if (existing != null)
                {
                    foreach (var above in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList())
                        Destroy(above);
                    if (singleTop)
                    {
                        existing.PerformNewIntent(intent);
                        BringToFront(existing);
                        return;
                    }
                    Destroy(existing);
                }
            }
            else if (singleTop && Top?.GetType() == type)
            {
                Top.PerformNewIntent(intent);
                return;
            }

            var previous = Top;
            if (previous != null && previous.IsResumed)
                Pause(previous);

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Application = Application.Current;
            activity.Attach(Application.Current);
            activity.Intent = intent;
            activity.Title = attribute?.Label;
            if (requestCode >= 0)
            {
                activity.ResultTo = source;
                activity.RequestCode = requestCode;
            }
            Stack.Add(activity);

            // Activities are always created with a null saved state. Nothing here recreates an
            // activity from what OnSaveInstanceState stored, as Android does after a configuration
            // change or after the process is killed.
            activity.PerformCreate(null);
            activity.IsCreated = true;
            if (activity.IsFinishing)
                return;
            activity.PerformStart();
            activity.IsStarted = true;
            activity.PerformPostCreate(null);
            Resume(activity);

            if (previous != null && !previous.IsDestroyed && Top != previous)
            {
                Stop(previous);
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    previous.IsFinishing = true;
                    FinishNow(previous);
                }
            }
        }

        internal static void FinishNow(Activity activity)
        {
            if (!Stack.Contains(activity))
                return;
            var wasTop = Top == activity;
            if (activity.IsResumed)
                Pause(activity);
            Stack.Remove(activity);
            var target = activity.ResultTo;
            if (target != null && activity.RequestCode >= 0 && Stack.Contains(target))
            {
                int code = activity.RequestCode;
                var result = activity.ResultCode;
                var data = activity.ResultData;
                target.PendingResults.Add(() => target.PerformActivityResult(code, result, data));
            }
            if (wasTop && Top != null)
                BringToFront(Top);
            Destroy(activity);
        }

        private static void BringToFront(Activity activity)
        {
            if (!activity.IsStarted)
            {
                activity.PerformRestart();
                activity.PerformStart();
                activity.IsStarted = true;
            }
            var results = activity.PendingResults.ToList();
            activity.PendingResults.Clear();
            foreach (var deliver in results)
                deliver();
            if (!activity.IsResumed)
                Resume(activity);
        }

        private static void Resume(Activity activity)
        {
            activity.PerformResume();
            activity.IsResumed = true;
            if (!activity.Window.DecorView.IsAttachedToWindow)
                activity.Window.DecorView.DispatchAttachedToWindow();
            activity.RebuildOptionsMenu();
        }

        private static void Pause(Activity activity)
        {
            activity.PerformPause();
            activity.IsResumed = false;
        }

        private static void Stop(Activity activity)
        {
            if (!activity.IsStarted)
                return;
            activity.PerformStop();
            activity.IsStarted = false;
        }

        private static void Destroy(Activity activity)
        {
            if (activity.IsDestroyed)
                return;
            if (activity.IsResumed)
                Pause(activity);
            Stop(activity);
            Stack.Remove(activity);
            activity.IsFinishing = true;
            if (activity.IsCreated)
                activity.PerformDestroy();
            activity.IsDestroyed = true;
            if (activity.Window.DecorView.IsAttachedToWindow)
                activity.Window.DecorView.DispatchDetachedFromWindow();
            foreach (var dialog in AndroidHost.ShownDialogs.Where(d => d.Context == activity).ToList())
                dialog.Dismiss();
        }

        internal static void Reset()
        {
            foreach (var a in Stack.AsEnumerable().Reverse().ToList())
                Destroy(a);
            foreach (var service in _services.Values.ToList())
                service.OnDestroy();
            _services.Clear();
        }

        internal static ComponentName StartService(Intent intent)
        {
            var type = intent?.Component?.Type;
            if (type == null || !typeof(Service).IsAssignableFrom(type))
                return null;
            var started = new Intent(intent);
            Looper.MainLooper.Enqueue(() =>
            {
                if (!_services.TryGetValue(type, out var service))
                {
                    service = (Service)Activator.CreateInstance(type);
                    service.Attach(Application.Current);
                    _services[type] = service;
                    service.OnCreate();
                }
                // A single counter serves all services, so start ids run on across them, and the
                // flags argument is always 0. On Android each service counts its own start ids.
                service.OnStartCommand(started, 0, ++_startId);
            });
            return intent.Component;
        }

        internal static void StopService(Service service)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                if (_services.TryGetValue(service.GetType(), out var running) && running == service)
                {
                    _services.Remove(service.GetType());
                    service.OnDestroy();
                }
            });
        }

        internal static void SendBroadcast(Intent intent)
        {
            var type = intent?.Component?.Type;
            // Only explicit broadcasts that name a BroadcastReceiver type are delivered, each to a
            // new receiver instance. A broadcast that carries only an action reaches no receiver
            // here, whereas Android delivers it to every receiver whose filter matches.
            if (type == null || !typeof(BroadcastReceiver).IsAssignableFrom(type))
                return;
            var sent = new Intent(intent);
            Looper.MainLooper.Enqueue(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application.Context, sent));
        }
    }

    public abstract class ActionBar : Java.Lang.Object
    {
        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base((Context)null) { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Application Application => Application.Current;

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public abstract IBinder OnBind(Intent intent);
        public void StopSelf() => ActivityThread.StopService(this);
    }

    /// <summary>Handles each intent on a worker thread, one at a time, then stops.</summary>
    public abstract class IntentService : Service
    {
        private readonly object _gate = new object();
        private Task _last = Task.CompletedTask;

        protected IntentService(string name) { Name = name; }
        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal string Name { get; }

        protected abstract void OnHandleIntent(Intent intent);

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Each intent runs on a thread-pool task chained after the previous one, and an
            // exception from OnHandleIntent stays in its task. The service is never stopped or
            // destroyed here. Android's IntentService stops itself once its queue is empty, and an
            // uncaught exception there ends the process.
            lock (_gate)
                _last = _last.ContinueWith(_ => OnHandleIntent(intent), TaskScheduler.Default);
            return StartCommandResult.NotSticky;
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        /// <summary>What the dialog shows as its title (stand-in: readable for the host).</summary>
        public string Title { get; private set; }
        /// <summary>Whether back cancels it (stand-in: readable for the host).</summary>
        public bool Cancelable { get; private set; } = true;

        public event EventHandler ShowEvent;
        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;

        public virtual void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;

        public virtual void Show()
        {
            // The dialog is recorded as shown whatever the state of its context. Android's
            // Dialog.show throws BadTokenException when the activity it belongs to is no longer
            // running.
            if (IsShowing)
                return;
            IsShowing = true;
            AndroidHost.ShownDialogs.Add(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            AndroidHost.ShownDialogs.Remove(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    /// <summary>
    /// Title, message, up to three buttons and a list of items. The host answers it as a user would:
    /// GetButton((int)DialogButtonType.Positive).PerformClick(), or ListView.PerformItemClick(null, i, i).
    /// </summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();
        private ListView _listView;

        protected AlertDialog(Context context) : base(context) { }

        public string Message { get; private set; }
        /// <summary>The list items (stand-in: readable for the host).</summary>
        public IList<string> Items { get; private set; } = new string[0];
        public ListView ListView => _listView;

        public void SetMessage(string message) => Message = message;

        public Button GetButton(int whichButton) => _buttons.TryGetValue(whichButton, out var b) ? b : null;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
            _buttons[whichButton] = button;
        }

        internal void SetItems(IList<string> items, EventHandler<DialogClickEventArgs> handler)
        {
            Items = items;
            _listView = new ListView(Context);
            _listView.ItemClick += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(e.Position));
                Dismiss();
            };
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private string _title, _message;
            private bool _cancelable = true;
            private IList<string> _items;
            private EventHandler<DialogClickEventArgs> _itemsHandler;
            private readonly List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> _buttons = new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>();

            public Builder(Context context) { _context = context; }

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add(Tuple.Create((int)DialogButtonType.Positive, text, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add(Tuple.Create((int)DialogButtonType.Negative, text, handler)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add(Tuple.Create((int)DialogButtonType.Neutral, text, handler)); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _items = items; _itemsHandler = handler; return this; }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                dialog.SetTitle(_title);
                dialog.SetMessage(_message);
                dialog.SetCancelable(_cancelable);
                foreach (var b in _buttons)
                    dialog.SetButton(b.Item1, b.Item2, b.Item3);
                if (_items != null)
                    dialog.SetItems(_items, _itemsHandler);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>Answered with DatePicker.UpdateDate(...) then the positive button.</summary>
    public class DatePickerDialog : AlertDialog
    {
        private readonly EventHandler<DateSetEventArgs> _callBack;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            _callBack = callBack;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            // The button texts here are fixed English, as they are in TimePickerDialog. Android
            // takes them from its own localized OK and Cancel strings.
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) =>
            {
                var args = new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
                _callBack?.Invoke(this, args);
                DateSet?.Invoke(this, args);
            });
            SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
        }

        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet;

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view;
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public DatePicker View { get; }
            public int Year { get; }
            /// <summary>Zero-based, as on Android.</summary>
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    /// <summary>Answered with UpdateTime(...) then the positive button.</summary>
    public class TimePickerDialog : AlertDialog
    {
        private readonly EventHandler<TimeSetEventArgs> _callBack;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            _callBack = callBack;
            HourOfDay = hourOfDay;
            Minute = minute;
            Is24HourView = is24HourView;
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) =>
            {
                var args = new TimeSetEventArgs(HourOfDay, Minute);
                _callBack?.Invoke(this, args);
                TimeSet?.Invoke(this, args);
            });
            SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
        }

        /// <summary>The picker's current values (stand-in: readable for the host).</summary>
        public int HourOfDay { get; private set; }
        public int Minute { get; private set; }
        public bool Is24HourView { get; }
        public event EventHandler<TimeSetEventArgs> TimeSet;

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            HourOfDay = hourOfDay;
            Minute = minuteOfHour;
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
        All = -1,
    }

    public enum NotificationPriority
    {
        Min = -2,
        Low = -1,
        Default = 0,
        High = 1,
        Max = 2,
    }

    public enum NotificationVisibility
    {
        Secret = -1,
        Private = 0,
        Public = 1,
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";

        public Bundle Extras { get; } = new Bundle();
        public PendingIntent ContentIntent { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public int Priority { get; set; }
        public NotificationVisibility Visibility { get; set; }
        public int Icon { get; set; }
        public string ChannelId { get; internal set; }
        internal bool AutoCancel { get; set; }

        public override string ToString() => Extras.GetString(ExtraTitle) + ": " + Extras.GetString(ExtraText);

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _n = new Notification();

            public Builder(Context context) { }

            public Builder SetSmallIcon(int icon) { _n.Icon = icon; return this; }
            public Builder SetContentTitle(string title) { _n.Extras.PutString(ExtraTitle, title); return this; }
            public Builder SetContentText(string text) { _n.Extras.PutString(ExtraText, text); return this; }
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            public Builder SetChannelId(string channelId) { _n.ChannelId = channelId; return this; }
            /// <summary>
            /// Returns the single instance that the builder keeps changing, so later setter calls
            /// also alter notifications already built. Android's build creates a new Notification
            /// on each call.
            /// </summary>
            public Notification Build() => _n;
        }
    }

    /// <summary>Posted notifications are kept in AndroidHost.Notifications by id.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        internal readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        private NotificationManager() { }

        public void CreateNotificationChannel(NotificationChannel channel) => Channels[channel.Id] = channel;

        public void Notify(int id, Notification notification)
        {
            // The notification is stored even when its ChannelId names no channel that was
            // created. On Android 8 and later, an app targeting that level has such a notification
            // dropped.
            lock (AndroidHost.PostedNotifications)
                AndroidHost.PostedNotifications[id] = notification;
        }

        public void Cancel(int id)
        {
            lock (AndroidHost.PostedNotifications)
                AndroidHost.PostedNotifications.Remove(id);
        }

        public void CancelAll()
        {
            lock (AndroidHost.PostedNotifications)
                AndroidHost.PostedNotifications.Clear();
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly Context _context;
        private readonly bool _broadcast;

        private PendingIntent(Context context, Intent intent, bool broadcast)
        {
            _context = context ?? Application.Context;
            Intent = new Intent(intent);
            _broadcast = broadcast;
        }

        /// <summary>The intent it sends (stand-in: readable for the host).</summary>
        public Intent Intent { get; }

        /// <summary>
        /// requestCode and flags are ignored, and each call creates a new object holding a copy of
        /// the intent as it is at that moment. On Android, equal intents with the same request code
        /// share one PendingIntent, which UpdateCurrent or CancelCurrent then change.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, true);
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, false);

        public void Send()
        {
            if (_broadcast)
                _context.SendBroadcast(new Intent(Intent));
            else
                Application.Context.StartActivity(new Intent(Intent).AddFlags(ActivityFlags.NewTask));
        }
    }
}

namespace Android
{
    /// <summary>Android's own resource ids (android.R).</summary>
    public sealed partial class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
        }
    }
}
