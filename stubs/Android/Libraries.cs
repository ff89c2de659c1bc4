// Stand-in for the Android libraries the app binds (Glide, Google Play Services maps/GCM/instance id, LiqPay, Plugin.CurrentActivity), which these machines lack: no network, no rendering; LiqPay's checkout answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Java.Lang;

namespace Com.Bumptech.Glide
{
    using Com.Bumptech.Glide.Request;

    /// <summary>
    /// Lets the app build image loads, map markers and routes, push registration and checkout calls
    /// with no network or rendering. An image request ends as a model string set on the view. The
    /// map keeps plain lists of markers and lines and records its last camera update. A push token
    /// is derived from the device id, the sender and the scope. Checkout always answers cancelled
    /// on the main looper.
    /// </summary>
    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        internal RequestManager() { }

        public RequestBuilder Load(string @string) => new RequestBuilder(@string);
        public RequestBuilder Load(int resourceId) => new RequestBuilder("@drawable/" + (AndroidHost.Resources.GetName("drawable", resourceId) ?? resourceId.ToString()));
        public RequestBuilder Load(Android.Net.Uri uri) => new RequestBuilder(uri?.ToString());
        public RequestBuilder Load(Java.IO.File file) => new RequestBuilder(file?.Path);
    }

    /// <summary>Into(view) records the model on the view (ImageView.ImageSource); nothing is fetched or drawn.</summary>
    public class RequestBuilder : Java.Lang.Object
    {
        private readonly string _model;

        internal RequestBuilder(string model) { _model = model; }

        /// <summary>
        /// Options and transitions are ignored and the same builder comes back, so nothing set
        /// through them reaches Into.
        /// </summary>
        public RequestBuilder Apply(RequestOptions requestOptions) => this;
        public RequestBuilder Transition(TransitionOptions transitionOptions) => this;

        public void Into(ImageView view)
        {
            view.Post(() => view.ImageSource = _model);
        }
    }

    public abstract class TransitionOptions : Java.Lang.Object
    {
    }

    public class GenericTransitionOptions : TransitionOptions
    {
        public static GenericTransitionOptions WithNoTransition() => new GenericTransitionOptions();
    }

    public class Registry : Java.Lang.Object
    {
        /// <summary>
        /// Nothing is registered, so a model loader factory appended here is never built or asked
        /// to handle a model.
        /// </summary>
        public Registry Append(Class modelClass, Class dataClass, Com.Bumptech.Glide.Load.Model.IModelLoaderFactory factory) => this;
    }

    public class GlideBuilder : Java.Lang.Object
    {
        public GlideBuilder SetDefaultRequestOptions(RequestOptions requestOptions) => this;
    }
}

namespace Com.Bumptech.Glide.Request
{
    using Com.Bumptech.Glide.Load;
    using Com.Bumptech.Glide.Load.Engine;

    public class RequestOptions : Java.Lang.Object
    {
        /// <summary>
        /// Every option is dropped and the same instance is returned, where Glide applies it to the
        /// request.
        /// </summary>
        public RequestOptions Placeholder(int resourceId) => this;
        public RequestOptions Override(int width, int height) => this;
        public RequestOptions SkipMemoryCache(bool skip) => this;
        public RequestOptions InvokeDiskCacheStrategy(DiskCacheStrategy strategy) => this;
        public RequestOptions CenterCrop() => this;
        public RequestOptions FitCenter() => this;
        public RequestOptions Transform(ITransformation transformation) => this;
        public RequestOptions Format(DecodeFormat format) => this;
    }
}

namespace Com.Bumptech.Glide.Load
{
    public interface IKey : IJavaObject
    {
        void UpdateDiskCacheKey(Java.Security.MessageDigest messageDigest);
    }

    public interface ITransformation : IKey
    {
    }

    public sealed class DecodeFormat : Java.Lang.Object
    {
        private DecodeFormat() { }
        public static DecodeFormat PreferArgb8888 { get; } = new DecodeFormat();
        public static DecodeFormat PreferRgb565 { get; } = new DecodeFormat();
    }

    public sealed class Options : Java.Lang.Object
    {
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public sealed class DiskCacheStrategy : Java.Lang.Object
    {
        private DiskCacheStrategy() { }
        public static DiskCacheStrategy All { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy None { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy Data { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy Resource { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy Automatic { get; } = new DiskCacheStrategy();
    }
}

namespace Com.Bumptech.Glide.Load.Engine.Bitmap_recycle
{
    public interface IBitmapPool : IJavaObject
    {
    }
}

namespace Com.Bumptech.Glide.Load.Model
{
    public interface IHeaders : IJavaObject
    {
        IDictionary<string, string> Headers { get; }
    }

    public sealed class LazyHeaders : Java.Lang.Object, IHeaders
    {
        private LazyHeaders(IDictionary<string, string> headers) { Headers = headers; }

        public IDictionary<string, string> Headers { get; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

            public Builder AddHeader(string key, string value)
            {
                _headers[key] = value;
                return this;
            }

            public LazyHeaders Build() => new LazyHeaders(new Dictionary<string, string>(_headers));
        }
    }

    public class GlideUrl : Java.Lang.Object
    {
        /// <summary>
        /// Headers stays null here, where Glide uses its default headers and rejects a null headers
        /// argument.
        /// </summary>
        public GlideUrl(string url) : this(url, null) { }
        public GlideUrl(string url, IHeaders headers) { Url = url; Headers = headers; }
        public string Url { get; }
        public IHeaders Headers { get; }
        public override string ToString() => Url;
    }

    public interface IModelLoader : IJavaObject
    {
        bool Handles(Java.Lang.Object model);
    }

    public interface IModelLoaderFactory : IJavaObject
    {
        IModelLoader Build(MultiModelLoaderFactory multiFactory);
        void Teardown();
    }

    public class MultiModelLoaderFactory : Java.Lang.Object
    {
        /// <summary>
        /// Returns null where Glide returns a loader built from the registered factories, so a
        /// factory whose Build delegates through this gets null.
        /// </summary>
        public IModelLoader Build(Class modelClass, Class dataClass) => null;
    }

    public class ModelCache : Java.Lang.Object
    {
    }
}

namespace Com.Bumptech.Glide.Load.Model.Stream
{
    using Com.Bumptech.Glide.Load;
    using Com.Bumptech.Glide.Load.Model;

    public abstract class BaseGlideUrlLoader : Java.Lang.Object, IModelLoader
    {
        protected BaseGlideUrlLoader(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected BaseGlideUrlLoader(IModelLoader concreteLoader) : this(concreteLoader, null) { }
        /// <summary>
        /// The concrete loader and model cache are not kept, unlike Glide's, which fetches through
        /// that loader.
        /// </summary>
        protected BaseGlideUrlLoader(IModelLoader concreteLoader, ModelCache modelCache) { }

        protected abstract string GetUrl(Java.Lang.Object model, int width, int height, Options options);
        public abstract bool Handles(Java.Lang.Object model);
    }
}

namespace Com.Bumptech.Glide.Load.Resource.Bitmap
{
    using Com.Bumptech.Glide.Load;
    using Com.Bumptech.Glide.Load.Engine.Bitmap_recycle;

    public abstract class BitmapTransformation : Java.Lang.Object, ITransformation
    {
        protected BitmapTransformation() { }
        protected BitmapTransformation(Context context) { }

        protected abstract Android.Graphics.Bitmap Transform(IBitmapPool pool, Android.Graphics.Bitmap toTransform, int outWidth, int outHeight);
        public abstract void UpdateDiskCacheKey(Java.Security.MessageDigest messageDigest);
    }

    public class BitmapResource : Java.Lang.Object
    {
        private readonly Android.Graphics.Bitmap _bitmap;

        private BitmapResource(Android.Graphics.Bitmap bitmap) { _bitmap = bitmap; }

        public static BitmapResource Obtain(Android.Graphics.Bitmap bitmap, IBitmapPool bitmapPool) => bitmap == null ? null : new BitmapResource(bitmap);
        public Android.Graphics.Bitmap Get() => _bitmap;
    }
}

namespace Com.Bumptech.Glide.Load.Resource.Drawable
{
    public class DrawableTransitionOptions : TransitionOptions
    {
        public static DrawableTransitionOptions WithCrossFade() => new DrawableTransitionOptions();
    }
}

namespace Com.Bumptech.Glide.Module
{
    public abstract class AppGlideModule : Java.Lang.Object
    {
        public virtual bool IsManifestParsingEnabled => true;
        public virtual void ApplyOptions(Context context, GlideBuilder builder) { }
        public virtual void RegisterComponents(Context context, Glide glide, Registry registry) { }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    /// <summary>Play Services count as present, so push registration runs (against the stand-in GCM below).</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    }
}

namespace Android.Gms.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        private InstanceID() { }

        public static InstanceID GetInstance(Context context) => new InstanceID();

        /// <summary>A token that stays the same for this device, sender and scope, as GCM's does.</summary>
        public string GetToken(string authorizedEntity, string scope, Bundle extras)
            => AndroidHost.StableHex(Android.Provider.Settings.Secure.GetString(null, Android.Provider.Settings.Secure.AndroidId) + "/" + authorizedEntity + "/" + scope, 64);
    }
}

namespace Android.Gms.Gcm
{
    /// <summary>
    /// A push arrives as a start of this service with extras ("from" and the message's data), as GCM does:
    /// OnMessageReceived runs on a worker thread.
    /// </summary>
    public abstract class GcmListenerService : Service
    {
        protected GcmListenerService() { }
        protected GcmListenerService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void OnMessageReceived(string from, Bundle data) { }

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var extras = intent.Extras ?? new Bundle();
            var from = extras.GetString("from");
            extras.Remove("from");
            Task.Run(() => OnMessageReceived(from, extras));
            return StartCommandResult.NotSticky;
        }
    }

    public class GcmPubSub : Java.Lang.Object
    {
        private static readonly Regex _topic = new Regex("^/topics/[a-zA-Z0-9-_.~%]{1,900}$");

        private GcmPubSub() { }

        public static GcmPubSub GetInstance(Context context) => new GcmPubSub();

        /// <summary>
        /// Only the argument checks run; nothing is sent, so this never fails with the IOException
        /// the real blocking call can throw.
        /// </summary>
        public void Subscribe(string registrationToken, string topic, Bundle extras) => Check(registrationToken, topic);
        public void Unsubscribe(string registrationToken, string topic) => Check(registrationToken, topic);

        private static void Check(string token, string topic)
        {
            if (string.IsNullOrEmpty(token))
                throw new IllegalArgumentException("Invalid appInstanceToken: " + token);
            if (topic == null || !_topic.IsMatch(topic))
                throw new IllegalArgumentException("Invalid topic name: " + topic);
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = System.Math.Max(-90, System.Math.Min(90, latitude));
            // Longitude is stored as given; the Maps LatLng wraps it into -180 to 180, so 190
            // there becomes -170.
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => "lat/lng: (" + Latitude + "," + Longitude + ")";
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }
        public LatLng Northeast { get; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly List<LatLng> _points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                _points.Add(point);
                return this;
            }

            public LatLngBounds Build()
            {
                if (_points.Count == 0)
                    throw new IllegalStateException("no included points");
                // Longitudes are taken as plain min and max, so points at 170 and -170 give a box
                // spanning 340 degrees, where Maps picks the 20-degree span across the
                // antimeridian.
                return new LatLngBounds(new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)),
                    new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
            }
        }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        private readonly string _content;
        internal BitmapDescriptor(string content) { _content = content; }
        public override string ToString() => _content;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(image.Content ?? "bitmap " + image.Width + "x" + image.Height);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        private readonly Action<Marker> _remove;

        internal Marker(string id, MarkerOptions options, Action<Marker> remove)
        {
            Id = id;
            Position = options.Position;
            Title = options.Title;
            Icon = options.Icon;
            _remove = remove;
        }

        public string Id { get; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public BitmapDescriptor Icon { get; }
        public bool Visible { get; set; } = true;

        public void Remove() => _remove(this);
    }

    public class PolylineOptions : Java.Lang.Object
    {
        private readonly List<LatLng> _points = new List<LatLng>();

        public IList<LatLng> Points => _points;
        public int Color { get; private set; }
        public bool IsGeodesic { get; private set; }

        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
        public PolylineOptions Geodesic(bool geodesic) { IsGeodesic = geodesic; return this; }
        public PolylineOptions Add(params LatLng[] points) { _points.AddRange(points); return this; }
    }

    public sealed class Polyline : Java.Lang.Object
    {
        private readonly Action<Polyline> _remove;

        internal Polyline(PolylineOptions options, Action<Polyline> remove)
        {
            Points = options.Points.ToList();
            _remove = remove;
        }

        public IList<LatLng> Points { get; }
        public void Remove() => _remove(this);
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;
    using Android.Util;

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(string description) { Description = description; }
        internal string Description { get; }
        public override string ToString() => Description;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(latLng + " zoom " + zoom);
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate("bounds " + bounds.Southwest + " - " + bounds.Northeast);
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool MyLocationButtonEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
    }

    /// <summary>Keeps its markers, route lines and last camera move (stand-in: readable for the host).</summary>
    public sealed class GoogleMap : Java.Lang.Object
    {
        private readonly List<Marker> _markers = new List<Marker>();
        private readonly List<Polyline> _polylines = new List<Polyline>();
        private int _nextMarker;

        internal GoogleMap() { }

        public bool MyLocationEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public IReadOnlyList<Marker> Markers => _markers.ToList();
        public IReadOnlyList<Polyline> Polylines => _polylines.ToList();
        public CameraUpdate Camera { get; private set; }
        public float MinZoom { get; private set; } = 2;
        public float MaxZoom { get; private set; } = 21;

        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        /// <summary>
        /// The update is only recorded; no animation runs and its zoom is not held within MinZoom
        /// and MaxZoom as the real map does.
        /// </summary>
        public void AnimateCamera(CameraUpdate update) => Camera = update;
        public void MoveCamera(CameraUpdate update) => Camera = update;
        public void SetMinZoomPreference(float minZoomPreference) => MinZoom = minZoomPreference;
        public void SetMaxZoomPreference(float maxZoomPreference) => MaxZoom = maxZoomPreference;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker("m" + _nextMarker++, options, m => _markers.Remove(m));
            _markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var line = new Polyline(options, p => _polylines.Remove(p));
            _polylines.Add(line);
            return line;
        }

        public void Clear()
        {
            _markers.Clear();
            _polylines.Clear();
        }

        /// <summary>A tap on a marker (stand-in: for the host).</summary>
        public bool PerformMarkerClick(Marker marker)
        {
            if (!_markers.Contains(marker) || !marker.Visible)
                return false;
            var args = new MarkerClickEventArgs(true, marker);
            MarkerClick?.Invoke(this, args);
            return args.Handled;
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker)
            {
                Handled = handled;
                Marker = marker;
            }

            public bool Handled { get; set; }
            public Marker Marker { get; }
        }
    }

    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : Android.Widget.FrameLayout
    {
        private GoogleMap _map;

        public MapView(Context context) : base(context) { }
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MapView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected MapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The map, once asked for (stand-in: readable for the host).</summary>
        public GoogleMap Map => _map;

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (_map == null)
                _map = new GoogleMap();
            Post(() => callback.OnMapReady(_map));
        }

        /// <summary>
        /// These lifecycle forwards do nothing, so GetMapAsync yields a map whether or not OnCreate
        /// and OnResume were called.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
        public void OnLowMemory() { }
        public void OnSaveInstanceState(Bundle outState) { }
    }
}

namespace UA.Privatbank.Paylibliqpay
{
    public sealed class ErrorCode : Java.Lang.Object
    {
        private readonly string _name;
        private ErrorCode(string name) { _name = name; }
        public static ErrorCode CheckoutCanceled { get; } = new ErrorCode("CHECKOUT_CANCELED");
        public string Name() => _name;
        public override string ToString() => _name;
    }

    public interface ILiqPayCallBack : IJavaObject
    {
        void OnResponceError(ErrorCode errorCode);
        void OnResponseSuccess(string response);
    }

    /// <summary>No payment can be made here: every checkout ends as cancelled (unpaid), on the next loop.</summary>
    public static class LiqPay
    {
        public static void Checkout(Context context, IDictionary<string, string> @params, string privateKey, ILiqPayCallBack callBack)
        {
            Looper.MainLooper.Enqueue(() => callBack.OnResponceError(ErrorCode.CheckoutCanceled));
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Application application);
        void Init(Activity activity, Bundle bundle);
    }

    /// <summary>The activity last created or resumed (set by the Activity lifecycle).</summary>
    public static class CrossCurrentActivity
    {
        private static readonly ICurrentActivity _current = new CurrentActivityImplementation();

        public static ICurrentActivity Current => _current;

        private sealed class CurrentActivityImplementation : ICurrentActivity
        {
            private WeakReference<Activity> _activity;

            public Activity Activity
            {
                get => _activity != null && _activity.TryGetTarget(out var a) ? a : null;
                set => _activity = value == null ? null : new WeakReference<Activity>(value);
            }

            public void Init(Application application) { }
            public void Init(Activity activity, Bundle bundle) => Activity = activity;
        }
    }
}
