/*
 * Single-method contract whose implementers attempt to refresh a support action bar.
 */
namespace ValnoRo.Droid.Interfaces
{
    public interface IFragmentWithSupportActionBar
    {
        void TryRefreshSupportActionBar();
    }
}
