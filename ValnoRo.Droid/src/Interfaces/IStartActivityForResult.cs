/*
 * Contract that starts an Android Intent and awaits its ActivityResult asynchronously.
 */
using System.Threading.Tasks;

using Android.Content;

namespace ValnoRo.Droid.Interfaces
{
    public interface IStartActivityForResult
    {
        Task<ActivityResult> StartActivityForResultAsync(Intent intent);
    }
}
