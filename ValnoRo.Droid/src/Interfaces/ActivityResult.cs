/*
 * Pairs an activity result code with the intent returned along with it.
 */
using Android.App;
using Android.Content;

namespace ValnoRo.Droid.Interfaces
{
    public class ActivityResult
    {
        public Result Result { get; set; }
        public Intent Intent { get; set; }
    }
}
