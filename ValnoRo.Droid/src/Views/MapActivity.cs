/*
 * Shows the map in a MapView and forwards the activity's create, resume, pause, save and destroy
 * calls to it. When the map is ready, the location permission is checked, a PointMapManager is
 * built on the GoogleMap, and it is bound to the view model's callout list and preview command.
 * Until OnMapReady has finished, _pointMapManager is null and nothing is bound.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.OS;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Plugin.Permissions.Abstractions;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.ViewModels.CallOut;
using ValnoRo.Droid.Helpers;
using ValnoRo.Droid.Views.Abstract;

namespace ValnoRo.Droid.Views
{
    /// <summary>
    /// The day's callouts on the map with their route, drawn by PointMapManager. A tapped marker
    /// shows its callout in the preview panel of the layout, which opens it.
    /// </summary>
    [Activity(Label = "", Theme = "@style/ValnoRo.Main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MapActivity : BaseScrollToolbarActivity<MapViewModel>, IOnMapReadyCallback
    {
        private MapView _mapView;
        private PointMapManager _pointMapManager;

        protected override int LayoutId => Resource.Layout.activity_map;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _mapView = FindViewById<MapView>(Resource.Id.mvMap);
            // A MapView needs each of these lifecycle calls forwarded to it, or it does not draw
            // or keep its state.
            _mapView.OnCreate(savedInstanceState);
            _mapView.GetMapAsync(this);
        }

        /// <summary>
        /// The own location is shown only once the location permission is granted.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            // Because the method is async void, the rest of it runs after this await. The
            // activity's other callbacks may already have run by then.
            var canShowLocation = await Mvx.Resolve<IPermissionsService>().CheckPermissionsAccessGrantedAsync(Permission.Location);
            _pointMapManager = new PointMapManager(googleMap, canShowLocation);

            var set = this.CreateBindingSet<MapActivity, MapViewModel>();
            // The markers come from the callout list, and a tapped marker runs
            // ShowCalloutPreviewCommand.
            set.Bind(_pointMapManager).For(m => m.ItemsSource).To(vm => vm.CalloutList.ItemsSource);
            set.Bind(_pointMapManager).For(m => m.SelectionChangedCommand).To(vm => vm.CalloutList.ShowCalloutPreviewCommand);
            set.Apply();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _mapView.OnResume();
        }

        protected override void OnPause()
        {
            // The map is paused and destroyed before the base call, the reverse of resume, where
            // it follows the base call.
            _mapView.OnPause();
            base.OnPause();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            _mapView.OnSaveInstanceState(outState);
        }

        protected override void OnDestroy()
        {
            _mapView.OnDestroy();
            base.OnDestroy();
        }
    }
}
