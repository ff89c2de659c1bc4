/*
 * Keeps a Google map in step with a bound collection of callouts. Each callout with coordinates
 * gets a marker, stored by callout id. Setting ItemsSource hides the old markers, shows markers
 * for the new items and weakly subscribes to collection changes, which then add, remove or replace
 * markers. After markers are added or removed, the camera fits the visible markers and a
 * directions request is sent through their positions. The decoded route is drawn and replaces the
 * previous one. Tapping a marker sends its callout id to SelectionChangedCommand.
 */
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Widget;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Unit.Directions.Abstractions;
using ValnoRo.Core.Unit.Directions.Models;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Droid.Factories;
using ValnoRo.Droid.Views;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android;
using MvvmCross.WeakSubscription;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace ValnoRo.Droid.Helpers
{
    public class PointMapManager
    {

        /// <summary>
        /// The last collection set through ItemsSource. It is read again on Reset to show its
        /// markers.
        /// </summary>
        private IEnumerable<CalloutPOCO> _itemsSource;
        /// <summary>
        /// The weak subscription to the current collection's change events. It is disposed before
        /// another collection is bound, so an old collection stops driving the map.
        /// </summary>
        private IDisposable _subscription;
        private readonly GoogleMap _googleMap;
        /// <summary>
        /// Markers keyed by callout Id. Hidden markers stay in the dictionary, so adding the same
        /// id again only makes its marker visible and creates no duplicate. Only
        /// RemoveAnnotationFor deletes entries.
        /// </summary>
        readonly Dictionary<string, Marker> _annotations = new Dictionary<string, Marker>();
        /// <summary>
        /// The route currently drawn. It is removed before a new one is added, on reload and when
        /// items are removed.
        /// </summary>
        private Polyline _polyline;
        /// <summary>
        /// Counts route requests. Each SetRoute call compares its own number with this value after
        /// awaiting the reply.
        /// </summary>
        private int _routeRequest;

        public ICommand SelectionChangedCommand { get; set; }


        /// <summary>
        /// The zoom preferences set here limit all later camera moves to zoom 5 through 15,
        /// including the bounds fit in MoveCameraToMarkers. The location button is enabled even
        /// when the location layer stays off.
        /// </summary>
        public PointMapManager(GoogleMap googleMap, bool canShowLocation)
        {
            _googleMap = googleMap;

            if (canShowLocation)
            {
                _googleMap.MyLocationEnabled = true;
            }

            _googleMap.UiSettings.MyLocationButtonEnabled = true;
            _googleMap.MarkerClick += MarkerClicked;
            var position = CameraUpdateFactory.NewLatLngZoom(new LatLng(49.000, 31.0000), 6);
            _googleMap.AnimateCamera(position);
            _googleMap.SetMinZoomPreference(5);
            _googleMap.SetMaxZoomPreference(15);
        }

        /// <summary>
        /// Decodes an encoded polyline string from a directions route into points. Each value is a
        /// difference added to a running latitude or longitude, in steps of 1e-5 degrees. Null or
        /// empty input gives null. Example "AA": each 'A' gives 2, so 2 &gt;&gt; 1 = 1 for both
        /// latitude and longitude, and one point (0.00001, 0.00001) is added.
        /// </summary>
        private static List<LatLng> DecodePolylinePoints(string encodedPoints)
        {
            if (string.IsNullOrEmpty(encodedPoints))
                return null;
            var poly = new List<LatLng>();
            char[] polylineChars = encodedPoints.ToCharArray();
            int index = 0;

            int currentLat = 0;
            int currentLng = 0;
            int next5bits;

            while (index < polylineChars.Length)
            {
                int sum = 0;
                int shifter = 0;
                do
                {
                    // Subtracting 63 gives a 6-bit chunk. Bit 32 flags that another chunk follows,
                    // and the low 5 bits carry data, placed at bit offsets 0, 5, 10 and so on.
                    next5bits = polylineChars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylineChars.Length);

                // If the text ends right after a latitude, that latitude has no longitude, so
                // decoding stops without adding a point.
                if (index >= polylineChars.Length)
                    break;

                // A lowest bit of 1 marks a negative value stored inverted. For example, '@' gives
                // sum 1, and ~(1 >> 1) = -1.
                currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                sum = 0;
                shifter = 0;
                do
                {
                    next5bits = polylineChars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylineChars.Length);

                // Stops only when the text ends while a continuation bit is still set, so a
                // complete final longitude is still used.
                if (index >= polylineChars.Length && next5bits >= 32)
                    break;

                currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);
                // For example, a running latitude of 4912345 becomes 49.12345 degrees.
                var latLng = new LatLng(Convert.ToDouble(currentLat) / 100000.0, Convert.ToDouble(currentLng) / 100000.0);
                poly.Add(latLng);
            }

            return poly;
        }


        /// <summary>
        /// Hides the keyboard when the top activity is a MainActivity. It then finds the callout id
        /// whose stored marker has the tapped marker's Id and passes that id to
        /// SelectionChangedCommand. A marker that is not in the dictionary passes null, the default
        /// key.
        /// </summary>
        private void MarkerClicked(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MainActivity;
            activity?.HideKeyboard();
            var calloutId = _annotations.FirstOrDefault(x => x.Value.Id == e.Marker.Id).Key;
            SelectionChangedCommand?.Execute(calloutId);
        }

        #region Extended code from BaseMapAdapter

        /// <summary>
        /// MvxSetToNullAfterBinding makes MvvmCross set this property to null when bindings are
        /// cleared. That runs SetItemsSource(null), which drops the subscription and hides the
        /// markers.
        /// </summary>
        [MvvmCross.Binding.Attributes.MvxSetToNullAfterBinding]
        public virtual IEnumerable<CalloutPOCO> ItemsSource
        {
            get { return _itemsSource; }

            set { SetItemsSource(value); }
        }

        protected virtual void SetItemsSource(IEnumerable<CalloutPOCO> value)
        {
            // Binding the same reference again returns at once, so the markers are not rebuilt.
            if (Equals(_itemsSource, value))
                return;

            // if we already have a subscription - kill it now
            if (_subscription != null)
            {
                _subscription.Dispose();
                _subscription = null;
            }

            _itemsSource = value;
            if (_itemsSource != null && !(_itemsSource is IList))
            {
                Mvx.Resolve<IMvxLog>().Trace("Binding to IEnumerable rather than IList - this can be inefficient, especially for large lists");
            }

            // Old markers are hidden, not removed. Callouts with the same id in the new collection
            // reuse their markers, and the rest stay on the map as hidden markers.
            ReloadAllAnnotations();
            AddAnnotations(_itemsSource);

            // Only collections that raise change notifications are followed. A plain enumerable is
            // drawn once.
            if (_itemsSource is INotifyCollectionChanged newValueCollectionChanged)
            {
                _subscription = newValueCollectionChanged.WeakSubscribe(OnItemsSourceCollectionChanged);
            }
        }

        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddAnnotations(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveAnnotations(e.OldItems);
                    // After a removal, the old route is dropped and the camera fit is redone,
                    // which also requests a route for the remaining visible markers.
                    _polyline?.Remove();
                    MoveCameraToMarkers();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    RemoveAnnotations(e.OldItems);
                    // AddAnnotations refits the camera and requests a route for the replaced
                    // items.
                    AddAnnotations(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // ignore
                    break;
                // Reset hides the markers and shows again those of the collection's current items.
                case NotifyCollectionChangedAction.Reset:
                    ReloadAllAnnotations();
                    AddAnnotations(_itemsSource);
                    break;
                default:
                    // Only an action value outside the enum's defined members reaches this throw.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Hides every marker and removes the route. Callers follow this with AddAnnotations to
        /// show the current items again.
        /// </summary>
        protected virtual void ReloadAllAnnotations()
        {
            HideAllAnnotations();
            _polyline?.Remove();
        }

        /// <summary>
        /// Returns null for a callout without both coordinates, and also when there is no map. No
        /// dictionary entry is made for such a callout.
        /// </summary>
        protected Marker CreateAnnotation(CalloutPOCO item)
        {
            var marker = item.GetMarkerForPoint();
            if (marker == null)
            {
                return null;
            }

            return _googleMap?.AddMarker(marker);
        }

        protected virtual void RemoveAnnotations(System.Collections.IEnumerable oldItems)
        {
            // Each item is cast to CalloutPOCO, so a collection holding other types throws
            // InvalidCastException here.
            foreach (CalloutPOCO point in oldItems)
            {
                RemoveAnnotationFor(point);
            }
        }

        /// <summary>
        /// Takes the marker off the map, releases its native handle and deletes the dictionary
        /// entry. An id with no stored marker, such as a callout without coordinates, is ignored.
        /// </summary>
        protected virtual void RemoveAnnotationFor(CalloutPOCO item)
        {
            if (!_annotations.TryGetValue(item.Id, out var marker))
                return;
            marker.Visible = false;
            marker.Remove();
            marker.Dispose();
            _annotations.Remove(item.Id);
        }

        protected void HideAllAnnotations()
        {
            foreach (var marker in _annotations)
            {
                marker.Value.Visible = false;
            }
        }

        /// <summary>
        /// For each item, a stored marker with the item's id is made visible again, and any other
        /// item gets a new marker. The camera fit and route request then run once for the whole
        /// batch, not once per item.
        /// </summary>
        protected virtual void AddAnnotations(System.Collections.IEnumerable newItems)
        {
            if (_googleMap == null)
            {
                return;
            }

            if (newItems == null)
            {
                return;
            }

            foreach (CalloutPOCO item in newItems)
            {
                if (_annotations.TryGetValue(item.Id, out var marker))
                {
                    marker.Visible = true;
                }
                else
                {
                    AddAnnotationFor(item);
                }
            }

            MoveCameraToMarkers();
        }

        protected virtual void AddAnnotationFor(CalloutPOCO item)
        {
            var marker = CreateAnnotation(item);
            if (marker == null)
            {
                return;
            }

            // Indexer assignment would overwrite an existing entry, but AddAnnotations reaches
            // this line only for ids that are not yet stored.
            _annotations[item.Id] = marker;
        }

        /// <summary>
        /// Fits the camera around the visible markers with 100 pixels of padding. It then requests
        /// a route through their positions, in the dictionary's enumeration order.
        /// </summary>
        private void MoveCameraToMarkers()
        {
            if (_annotations == null || !_annotations.Any())
            {
                return;
            }

            // LatLngBounds.Builder.Build throws when no point has been included, so the method
            // stops when no marker is visible.
            if (!_annotations.Any(x => x.Value.Visible == true))
                return;

            var builder = new LatLngBounds.Builder();
            List<Location> locationsForDirections = new List<Location>();
            foreach (var annotation in _annotations)
            {
                if (annotation.Value.Visible)
                {
                    builder.Include(annotation.Value.Position);

                    var location = new Location { Lon = annotation.Value.Position.Longitude, Lat = annotation.Value.Position.Latitude };
                    locationsForDirections.Add(location);
                }
            }

            var bounds = builder.Build();
            var padding = 100;
            // With a single visible marker the bounds have zero size, so the zoom limit of 15
            // decides how close the camera goes.
            var cameraUpdate = CameraUpdateFactory.NewLatLngBounds(bounds, padding);
            _googleMap.AnimateCamera(cameraUpdate);

            SetRoute(locationsForDirections);
        }

        /// <summary>
        /// Being async void, this method is never awaited. Every exception is caught here and
        /// passed to the exception handler service. The request number is taken before the await,
        /// so a route from an older set of markers never replaces a newer one.
        /// </summary>
        private async void SetRoute(List<Location> locations)
        {
            try
            {
                var request = ++_routeRequest;
                var operationResult = await Mvx.Resolve<IGoogleDirectionsService>().GetDirectionToWaypoint(locations);
                // A reply to an earlier request, coming after a later one was sent, is dropped.
                if (request != _routeRequest || !operationResult.OperationSucceeded)
                {
                    return;
                }

                // A reply with no routes leaves any earlier polyline on the map.
                if (operationResult.Result.Routes == null || operationResult.Result.Routes.Count == 0)
                {
                    return;
                }

                // Only the first route's overview polyline is drawn.
                var decodedPoints = DecodePolylinePoints(operationResult.Result.Routes[0].OverviewPolyline.Points);

                // PolylineOptions.Add takes a LatLng array, so the decoded list is copied into
                // one.
                var latLongPoints = new LatLng[decodedPoints.Count];
                int index = 0;
                foreach (var point in decodedPoints)
                {
                    latLongPoints[index++] = point;
                }

                var polylineOptions = new PolylineOptions();
                polylineOptions.InvokeColor(Android.Graphics.Color.ParseColor("#FF36A8"));
                // Geodesic makes each segment follow the Earth's curvature instead of a straight
                // line on the map projection.
                polylineOptions.Geodesic(true);
                polylineOptions.Add(latLongPoints);

                // The previous route is removed only after the new one is ready to add, so only
                // one polyline is kept at a time.
                _polyline?.Remove();
                _polyline = _googleMap.AddPolyline(polylineOptions);
            }
            catch (Exception e)
            {
                Mvx.Resolve<IExceptionHandlerService>().HandleException(e);
                return;
            }
        }
        #endregion
    }
}
