/*
 * Builds Google Maps marker options for a callout. A callout without both latitude and longitude
 * yields null, so callers must handle null. Otherwise a marker is placed at the callout's
 * coordinates, and its status picks the icon: green for Finished and orange for any other status.
 * Icons are drawable resources turned into bitmaps.
 */
using Android.Gms.Maps.Model;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Droid.Helpers;

namespace ValnoRo.Droid.Factories
{
    public static class MarkerFactory
    {
        public static MarkerOptions GetMarkerForPoint(this CalloutPOCO callout)
        {
            if (!callout.Lat.HasValue || !callout.Lon.HasValue)
                return null;

            if (callout.CalloutStatus == CalloutStatusEnum.Finished)
            {
                return GetFinishedMarker(callout);
            }

            return GetScheduledMarker(callout);
        }

        #region Markers helpers

        private static MarkerOptions GetFinishedMarker(CalloutPOCO callout)
        {
            var marker = GetDefaultMarker(callout);
            marker.SetIcon(GetIconFromDrawable(Resource.Drawable.user_green));
            return marker;
        }

        private static MarkerOptions GetScheduledMarker(CalloutPOCO callout)
        {
            var marker = GetDefaultMarker(callout);
            marker.SetIcon(GetIconFromDrawable(Resource.Drawable.user_orange));
            return marker;
        }

        private static MarkerOptions GetDefaultMarker(CalloutPOCO callout)
        {
            // GetMarkerForPoint has already returned null when either coordinate is missing, so
            // these ?? 0 fallbacks are not reached through that path.
            return new MarkerOptions().SetPosition(new LatLng(callout.Lat ?? 0, callout.Lon ?? 0));
        }


        /// <summary>
        /// BitmapDescriptorFactory.FromBitmap takes a bitmap, so the drawable is first rendered to
        /// one through Bitmapper.
        /// </summary>
        private static BitmapDescriptor GetIconFromDrawable(int drawableId)
        {
            return BitmapDescriptorFactory.FromBitmap(Bitmapper.GetBitmapFromVectorDrawable(drawableId));
        }
        #endregion
    }

}
