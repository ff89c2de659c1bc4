/*
 * Loading states for preanalytics: not loaded, loading, loaded or error.
 */
namespace ValnoRo.Core.Unit.Orders.Enums
{
    public enum PreanalyticsLoadingState
    {
        NotLoaded,
        Loading,
        Loaded,
        Error
    }
}
