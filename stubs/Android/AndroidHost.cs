// Stand-in for Android (Mono.Android), which these machines lack: AndroidHost is the part a host program drives (registering the app's resources, starting it, tapping, typing, reading the screen, answering dialogs); ResourceTable reads the app's Resource class and its Resources/ folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
    /// <summary>
    /// What Android itself would do for the app. A host registers the app's resources, starts the
    /// application on its own thread (which becomes the main thread), starts an activity, then pumps the
    /// main loop after every action:
    /// <code>
    /// AndroidHost.Register(typeof(ValnoRo.Droid.Resource), "ValnoRo.Droid/Resources", dataDir);
    /// AndroidHost.StartApplication(new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
    /// AndroidHost.StartActivity(AndroidHost.FindLauncherActivity(appAssembly));
    /// AndroidHost.RunUntilIdle();
    /// AndroidHost.Tap(AndroidHost.FindView(AndroidHost.TopActivity, "btnLogin")); AndroidHost.RunUntilIdle();
    /// Console.Write(AndroidHost.Describe(AndroidHost.TopActivity));
    /// </code>
    /// </summary>
    public static class AndroidHost
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";

        private static string _dataDirectory;
        private static string _packageName;

        internal static readonly ResourceTable Resources = new ResourceTable();
        internal static readonly List<Dialog> ShownDialogs = new List<Dialog>();
        internal static readonly List<Toast> ShownToasts = new List<Toast>();
        internal static readonly SortedDictionary<int, Notification> PostedNotifications = new SortedDictionary<int, Notification>();

        /// <summary>The app's Resource class (nested Id, Layout, Menu, String... classes of int constants).</summary>
        public static Type ResourceType { get; set; }

        /// <summary>The app's Resources folder (layout/, menu/, values/, drawable/).</summary>
        public static string ResourceDirectory { get; set; }

        /// <summary>The app's private storage (shared_prefs/ lives here); by default under the user's local data.</summary>
        public static string DataDirectory
        {
            get => _dataDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-standin", PackageName);
            set => _dataDirectory = value;
        }

        public static string PackageName
        {
            get => _packageName ?? ResourceType?.Namespace?.ToLowerInvariant() ?? "app";
            set => _packageName = value;
        }

        /// <summary>Optional: resolves "@string/name" first (a null answer falls back to values/*.xml).</summary>
        public static Func<string, string> StringLookup { get; set; }

        public static void Register(Type resourceType, string resourceDirectory, string dataDirectory = null, string packageName = null)
        {
            ResourceType = resourceType;
            ResourceDirectory = resourceDirectory;
            if (dataDirectory != null)
                DataDirectory = dataDirectory;
            if (packageName != null)
                PackageName = packageName;
        }

        /// <summary>
        /// Makes the calling thread the main thread (its SynchronizationContext posts to the main loop),
        /// makes the application the app's context and calls its OnCreate.
        /// </summary>
        public static void StartApplication(Application application)
        {
            Looper.MainLooper.BindToCurrentThread();
            SynchronizationContext.SetSynchronizationContext(Application.SynchronizationContext);
            Application.Current = application;
            application.OnCreate();
        }

        public static Type FindLauncherActivity(Assembly assembly)
            => assembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>Starts an activity as the launcher does (new task).</summary>
        public static void StartActivity(Type activityType)
            => Application.Context.StartActivity(new Intent(Application.Context, activityType).AddFlags(ActivityFlags.NewTask));

        /// <summary>Runs the work queued on the main loop until none is left; returns how many items ran.</summary>
        public static int RunPending()
        {
            var count = 0;
            while (Looper.MainLooper.RunOne(0))
                count++;
            return count;
        }

        /// <summary>
        /// Runs the main loop until nothing has arrived for quietMilliseconds (background work such as
        /// network calls posts back to it), or until timeoutMilliseconds have passed.
        /// </summary>
        public static int RunUntilIdle(int quietMilliseconds = 300, int timeoutMilliseconds = 20000)
        {
            var count = 0;
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (DateTime.UtcNow < deadline && Looper.MainLooper.RunOne(quietMilliseconds))
                count++;
            return count;
        }

        /// <summary>
        /// Ends the app as a kill of its process would (for hosts that start it again, e.g. tests): its
        /// activities and services are destroyed, queued work, dialogs, toasts and notifications dropped.
        /// </summary>
        public static void Reset()
        {
            ActivityThread.Reset();
            Looper.MainLooper.Clear();
            lock (ShownDialogs) ShownDialogs.Clear();
            lock (ShownToasts) ShownToasts.Clear();
            lock (PostedNotifications) PostedNotifications.Clear();
            Application.Current = null;
        }

        /// <summary>The back stack, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities => ActivityThread.Stack.ToList();
        public static Activity TopActivity => ActivityThread.Top;

        public static IReadOnlyList<Dialog> Dialogs { get { lock (ShownDialogs) return ShownDialogs.ToList(); } }
        public static IReadOnlyList<Toast> Toasts { get { lock (ShownToasts) return ShownToasts.ToList(); } }
        public static IReadOnlyDictionary<int, Notification> Notifications { get { lock (PostedNotifications) return new Dictionary<int, Notification>(PostedNotifications); } }

        /// <summary>Sends the notification's content intent, as a tap in the shade; auto-cancel removes it.</summary>
        public static bool TapNotification(int id)
        {
            Notification n;
            lock (PostedNotifications)
            {
                if (!PostedNotifications.TryGetValue(id, out n))
                    return false;
                if (n.AutoCancel)
                    PostedNotifications.Remove(id);
            }
            n.ContentIntent?.Send();
            return true;
        }

        /// <summary>The view with that Resource.Id name in the activity's tree, or null.</summary>
        public static View FindView(Activity activity, string idName)
        {
            var id = Resources.GetId("id", idName);
            return id == 0 ? null : activity?.FindViewById(id);
        }

        public static string GetIdName(int id) => Resources.GetName("id", id) ?? (id == Android.Resource.Id.Content ? "android:content" : null);

        /// <summary>Whether the view and all its parents are visible.</summary>
        public static bool IsShown(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v.Visibility != ViewStates.Visible)
                    return false;
            }
            return view != null;
        }

        /// <summary>
        /// A tap as a user's finger: on the view or the nearest parent that handles clicks (an item of a
        /// list raises the list's ItemClick). Nothing happens on a hidden or disabled view.
        /// </summary>
        public static bool Tap(View view)
        {
            if (!IsShown(view))
                return false;
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (!v.Enabled)
                    return false;
                if (v.HasOnClickListeners || v is CompoundButton)
                    return v.PerformClick();
                if (v.Parent is AdapterView list)
                {
                    var position = list.GetPositionForView(v);
                    return list.PerformItemClick(v, position, position);
                }
            }
            return false;
        }

        /// <summary>Typing into a field: it takes the focus and its text becomes the given one.</summary>
        public static bool EnterText(TextView view, string text)
        {
            if (!IsShown(view) || !view.Enabled)
                return false;
            view.RequestFocus();
            view.Text = text;
            return true;
        }

        /// <summary>The back key: a showing dialog is cancelled (if it may be), else the top activity's OnBackPressed.</summary>
        public static bool Back()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                return true;
            }
            var top = TopActivity;
            if (top == null)
                return false;
            top.OnBackPressed();
            return true;
        }

        /// <summary>The activity's options menu as last built (null when it shows none).</summary>
        public static IMenu GetOptionsMenu(Activity activity) => activity?.OptionsMenu;

        /// <summary>
        /// Selects an options menu item as a tap on it; Android.Resource.Id.Home is the toolbar's
        /// navigation (up) button.
        /// </summary>
        public static bool SelectMenuItem(Activity activity, int itemId)
        {
            if (activity == null)
                return false;
            if (itemId == Android.Resource.Id.Home)
            {
                var toolbar = FindToolbar(activity.Window.DecorView);
                if (activity is AppCompatActivity compat && compat.SupportActionBar != null && toolbar != null)
                {
                    toolbar.PerformNavigationClick();
                    return true;
                }
                return activity.OnMenuItemSelected(0, new MenuItemImpl(itemId, 0, 0, null));
            }
            var item = activity.OptionsMenu?.FindItem(itemId);
            if (item == null || !item.IsVisible || !item.IsEnabled)
                return false;
            return activity.OnMenuItemSelected(0, item);
        }

        private static Android.Support.V7.Widget.Toolbar FindToolbar(View view)
        {
            if (view is Android.Support.V7.Widget.Toolbar t && t.DefaultNavigationClick != null)
                return t;
            if (view is ViewGroup g)
            {
                for (var i = 0; i < g.ChildCount; i++)
                {
                    var found = FindToolbar(g.GetChildAt(i));
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>The activity's screen as text: its title, options menu and view tree.</summary>
        public static string Describe(Activity activity)
        {
            var sb = new StringBuilder();
            sb.Append(activity.GetType().Name);
            if (!string.IsNullOrEmpty(activity.Title))
                sb.Append(" \"").Append(activity.Title).Append('"');
            sb.AppendLine();
            var menu = activity.OptionsMenu;
            if (menu != null && menu.Size() > 0)
            {
                sb.Append("  menu:");
                for (var i = 0; i < menu.Size(); i++)
                {
                    var item = menu.GetItem(i);
                    if (item.IsVisible)
                        sb.Append(' ').Append(GetIdName(item.ItemId) ?? item.ItemId.ToString()).Append("=\"").Append(item.TitleFormatted).Append('"');
                }
                sb.AppendLine();
            }
            Describe(activity.Window.Content, sb, 1);
            return sb.ToString();
        }

        /// <summary>A view tree as text, one view a line: type, #id, text and state; gone views without children.</summary>
        public static string Describe(View root)
        {
            var sb = new StringBuilder();
            Describe(root, sb, 0);
            return sb.ToString();
        }

        private static void Describe(View view, StringBuilder sb, int depth)
        {
            sb.Append(' ', depth * 2).Append(view.GetType().Name);
            var idName = view.Id == -1 ? null : GetIdName(view.Id);
            if (idName != null)
                sb.Append(" #").Append(idName);
            if (view is TextView tv)
            {
                sb.Append(" \"").Append(tv.Text).Append('"');
                if (string.IsNullOrEmpty(tv.Text) && !string.IsNullOrEmpty(tv.Hint))
                    sb.Append(" hint=\"").Append(tv.Hint).Append('"');
            }
            if (view is CompoundButton cb)
                sb.Append(cb.Checked ? " [x]" : " [ ]");
            if (view is ImageView iv && iv.ImageSource != null)
                sb.Append(" image=").Append(iv.ImageSource);
            if (view is Android.Support.V7.Widget.Toolbar toolbar && toolbar.Title != null)
                sb.Append(" title=\"").Append(toolbar.Title).Append('"');
            if (view is Android.Support.V7.Widget.SearchView sv)
                sb.Append(" query=\"").Append(sv.Query).Append('"');
            if (view is ViewPager pager)
                sb.Append(" page=").Append(pager.CurrentItem);
            if (view.Background is ColorDrawable || view.Background is GradientDrawable)
                sb.Append(" bg=").Append(view.Background);
            if (view.Visibility == ViewStates.Gone)
                sb.Append(" (gone)");
            else if (view.Visibility == ViewStates.Invisible)
                sb.Append(" (invisible)");
            if (!view.Enabled)
                sb.Append(" (disabled)");
            if (view.IsFocused)
                sb.Append(" (focused)");
            sb.AppendLine();
            if (view is Android.Gms.Maps.MapView mapView && mapView.Map != null && view.Visibility != ViewStates.Gone)
                DescribeMap(mapView.Map, sb, depth + 1);
            if (view.Visibility == ViewStates.Gone || !(view is ViewGroup group))
                return;
            for (var i = 0; i < group.ChildCount; i++)
                Describe(group.GetChildAt(i), sb, depth + 1);
        }

        /// <summary>A map's markers (index, position, title, icon) and route lines (point count, first and last point).</summary>
        private static void DescribeMap(Android.Gms.Maps.GoogleMap map, StringBuilder sb, int depth)
        {
            string Point(Android.Gms.Maps.Model.LatLng p) => "(" + p.Latitude.ToString(CultureInfo.InvariantCulture) + ", " + p.Longitude.ToString(CultureInfo.InvariantCulture) + ")";
            var markers = map.Markers;
            for (var i = 0; i < markers.Count; i++)
            {
                sb.Append(' ', depth * 2).Append("marker ").Append(i).Append(' ').Append(Point(markers[i].Position));
                if (!string.IsNullOrEmpty(markers[i].Title))
                    sb.Append(" \"").Append(markers[i].Title).Append('"');
                if (markers[i].Icon != null)
                    sb.Append(" icon=").Append(markers[i].Icon);
                sb.AppendLine(markers[i].Visible ? "" : " (hidden)");
            }
            foreach (var line in map.Polylines)
            {
                sb.Append(' ', depth * 2).Append("polyline ").Append(line.Points.Count).Append(" points");
                if (line.Points.Count > 0)
                    sb.Append(' ').Append(Point(line.Points[0])).Append(" .. ").Append(Point(line.Points[line.Points.Count - 1]));
                sb.AppendLine();
            }
        }

        internal static string StableHex(string seed, int length)
        {
            using (var sha = SHA256.Create())
            {
                var hex = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(seed)).Select(b => b.ToString("x2")));
                return hex.Substring(0, Math.Min(length, hex.Length));
            }
        }
    }

    /// <summary>
    /// Resource ids from the registered Resource class (by reflection on its nested classes), files from
    /// the registered Resources folder, values from values/*.xml. An "@+id/x" that the Resource class
    /// lacks gets a new id, as aapt would give it.
    /// </summary>
    internal sealed class ResourceTable
    {
        private static readonly Dictionary<string, string> _classNames = new Dictionary<string, string>
        {
            { "attr", "Attribute" }, { "dimen", "Dimension" }, { "anim", "Animation" }, { "bool", "Boolean" },
        };

        private readonly object _gate = new object();
        private readonly Dictionary<string, int> _generated = new Dictionary<string, int>();
        private Type _type;
        private Dictionary<string, Dictionary<string, int>> _byName;
        private Dictionary<string, Dictionary<int, string>> _byId;
        private string _valuesDirectory;
        private Dictionary<string, string> _values;
        private int _nextGenerated = 0x7f3f0000;

        private void EnsureTypes()
        {
            var type = AndroidHost.ResourceType;
            if (_byName != null && type == _type)
                return;
            _type = type;
            _byName = new Dictionary<string, Dictionary<string, int>>();
            _byId = new Dictionary<string, Dictionary<int, string>>();
            if (type == null)
                return;
            foreach (var nested in type.GetNestedTypes(BindingFlags.Public))
            {
                var names = new Dictionary<string, int>();
                var ids = new Dictionary<int, string>();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var value = (int)field.GetValue(null);
                    names[field.Name] = value;
                    if (!ids.ContainsKey(value))
                        ids[value] = field.Name;
                }
                _byName[nested.Name] = names;
                _byId[nested.Name] = ids;
            }
        }

        private static string ClassName(string type)
            => _classNames.TryGetValue(type, out var n) ? n : char.ToUpperInvariant(type[0]) + type.Substring(1);

        /// <summary>0 when there is no such resource.</summary>
        public int GetId(string type, string name)
        {
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(name))
                return 0;
            lock (_gate)
            {
                EnsureTypes();
                if (_byName.TryGetValue(ClassName(type), out var names) && names.TryGetValue(name, out var id))
                    return id;
                return type == "id" && _generated.TryGetValue(name, out var generated) ? generated : 0;
            }
        }

        public string GetName(string type, int id)
        {
            lock (_gate)
            {
                EnsureTypes();
                if (_byId.TryGetValue(ClassName(type), out var ids) && ids.TryGetValue(id, out var name))
                    return name;
                return type == "id" ? _generated.FirstOrDefault(kv => kv.Value == id).Key : null;
            }
        }

        /// <summary>"@+id/x", "@id/x" or "@android:id/x" to its id.</summary>
        public int ResolveIdAttribute(string value)
        {
            var name = value.Substring(value.IndexOf('/') + 1);
            if (value.StartsWith("@android:", StringComparison.Ordinal))
            {
                var field = typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                return field != null ? (int)field.GetValue(null) : 0;
            }
            var id = GetId("id", name);
            if (id != 0)
                return id;
            lock (_gate)
            {
                if (!_generated.TryGetValue(name, out id))
                    _generated[name] = id = _nextGenerated++;
                return id;
            }
        }

        /// <summary>The file res/{folder}/{name}.xml (or .axml) of a layout or menu id; missing fails as on a phone.</summary>
        public string GetXmlFile(string folder, int id)
        {
            var name = GetName(folder, id);
            if (name == null)
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " is not a " + folder + " (Resource." + ClassName(folder) + " of " + (AndroidHost.ResourceType?.FullName ?? "no registered Resource type") + ")");
            var directory = AndroidHost.ResourceDirectory ?? throw new InvalidOperationException("AndroidHost.ResourceDirectory is not set");
            var folderPath = Directory.Exists(directory) ? Directory.GetDirectories(directory).FirstOrDefault(d => string.Equals(Path.GetFileName(d), folder, StringComparison.OrdinalIgnoreCase)) : null;
            var file = folderPath == null ? null : Directory.GetFiles(folderPath).FirstOrDefault(f =>
                string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
                && (f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".axml", StringComparison.OrdinalIgnoreCase)));
            return file ?? throw new Android.Content.Res.Resources.NotFoundException("File res/" + folder + "/" + name + ".xml from " + folder + " ID #0x" + id.ToString("x") + " not found in " + directory);
        }

        private Dictionary<string, string> Values()
        {
            lock (_gate)
            {
                var directory = AndroidHost.ResourceDirectory == null ? null : Path.Combine(AndroidHost.ResourceDirectory, "values");
                if (_values != null && directory == _valuesDirectory)
                    return _values;
                _valuesDirectory = directory;
                _values = new Dictionary<string, string>();
                if (directory == null || !Directory.Exists(directory))
                    return _values;
                foreach (var file in Directory.GetFiles(directory, "*.xml"))
                {
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        var type = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                        var name = (string)e.Attribute("name");
                        if (type != null && name != null)
                            _values[type + "/" + name] = e.Value;
                    }
                }
                return _values;
            }
        }

        /// <summary>A value from values/*.xml ("@type/name" references followed); colours as "#aarrggbb".</summary>
        public string GetValue(string type, string name)
        {
            if (type == "string")
            {
                var hooked = AndroidHost.StringLookup?.Invoke(name);
                if (hooked != null)
                    return hooked;
            }
            for (var depth = 0; depth < 10; depth++)
            {
                if (!Values().TryGetValue(type + "/" + name, out var raw))
                    return null;
                raw = raw.Trim();
                var reference = Regex.Match(raw, "^@(?:\\+)?([a-z]+)/(.+)$");
                if (!reference.Success)
                    return type == "color" ? NormalizeColor(raw) : type == "string" ? Unescape(raw) : raw;
                type = reference.Groups[1].Value;
                name = reference.Groups[2].Value;
                if (type == "string")
                    return GetValue(type, name);
            }
            return null;
        }

        private static string NormalizeColor(string value)
        {
            if (!value.StartsWith("#"))
                return value;
            var hex = value.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "ff" + hex;
            return "#" + hex.ToLowerInvariant();
        }

        private static string Unescape(string raw)
        {
            if (raw.Length >= 2 && raw[0] == '"' && raw[raw.Length - 1] == '"')
                raw = raw.Substring(1, raw.Length - 2);
            else
                raw = Regex.Replace(raw, "\\s+", " ");
            var sb = new StringBuilder();
            for (var i = 0; i < raw.Length; i++)
            {
                var c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    var n = raw[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>Text as written in a layout or menu: "@string/x" is looked up, other text is taken as is.</summary>
        public string ResolveText(string value)
        {
            if (value == null)
                return null;
            if (value.StartsWith("@string/", StringComparison.Ordinal))
                return GetValue("string", value.Substring("@string/".Length)) ?? value;
            if (value.StartsWith("\\@", StringComparison.Ordinal) || value.StartsWith("\\?", StringComparison.Ordinal))
                return value.Substring(1);
            return value;
        }

        public bool TryResolveColor(string value, out Color color)
        {
            color = default(Color);
            var text = value.StartsWith("@color/", StringComparison.Ordinal) ? GetValue("color", value.Substring("@color/".Length)) : NormalizeColor(value);
            if (text == null || !text.StartsWith("#") || text.Length != 9)
                return false;
            color = Color.ParseColor(text);
            return true;
        }

        /// <summary>"@drawable/x" (or mipmap) as a resource drawable, a colour as a ColorDrawable.</summary>
        public Drawable ResolveDrawable(string value)
        {
            if (TryResolveColor(value, out var color))
                return new ColorDrawable(color);
            var match = Regex.Match(value, "^@(drawable|mipmap)/(.+)$");
            if (!match.Success)
                return null;
            var id = GetId(match.Groups[1].Value, match.Groups[2].Value);
            return id == 0 ? null : new ResourceDrawable(id);
        }

        /// <summary>match_parent/wrap_content or a dimension ("12dp", "@dimen/x") in pixels.</summary>
        public int ResolveSize(string value)
        {
            if (value == null || value == "match_parent" || value == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            if (value == "wrap_content")
                return ViewGroup.LayoutParams.WrapContent;
            if (value.StartsWith("@dimen/", StringComparison.Ordinal))
                value = GetValue("dimen", value.Substring("@dimen/".Length)) ?? "0";
            var match = Regex.Match(value, "^(-?[0-9.]+)\\s*(px|dp|dip|sp)?$");
            if (!match.Success)
                return 0;
            var number = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            var density = match.Groups[2].Value == "px" ? 1 : Android.Content.Res.Resources.System.DisplayMetrics.Density;
            return (int)Math.Round(number * density);
        }
    }
}
