/*
 * Walks a context's chain of wrapped base contexts until it reaches an Activity, and returns null
 * once the chain ends at a non-wrapper without finding one.
 */
using Android.Content;
using Android.App;

namespace ValnoRo.Droid.Helpers
{
    public class ActivityFromContext
    {
        public static Activity GetActivity(Context context)
        {
            while (context is ContextWrapper)
            {
                var activity = context as Activity;
                if (activity != null)
                {
                    return activity;
                }

                context = ((ContextWrapper)context).BaseContext;
            }

            return null;
        }


    }
}
