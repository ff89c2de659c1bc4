/*
 * Shows alerts, confirmations and item selectors as Android alert dialogs. Each public method
 * hands a builder to Show, which takes the top activity from MvvmCross and creates and shows the
 * dialog on that activity's UI thread. AlertAsync and ConfirmAsync turn a button press or a
 * dismiss into a task result; Selector reports only through its callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using MvvmCross;
using MvvmCross.Platforms.Android;
using ValnoRo.Core.Common.Models.UserInteraction;
using ValnoRo.Core.PlatformAbstractions;

namespace ValnoRo.Droid.Services
{
    /// <summary>
    /// Alert dialogs shown over the current top activity, on its UI thread. Closing a dialog
    /// without an answer (back) counts as cancel.
    /// </summary>
    public class DroidUserInteractionService : IUserInteractionService
    {
        private static Activity CurrentActivity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public Task AlertAsync(string message, string title = "", string okText = "OK")
        {
            var result = new TaskCompletionSource<bool>();
            // Pressing the button also dismisses the dialog, so both callbacks fire; TrySetResult
            // lets the second one pass without throwing.
            Show(activity => new AlertDialog.Builder(activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(okText, (s, e) => result.TrySetResult(true))
                .Create(), () => result.TrySetResult(true));
            return result.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = "", string okText = "OK", string cancelText = "Cancel", bool isDestructive = false)
        {
            var result = new TaskCompletionSource<bool>();
            // For example, OK sets true, and the dismiss that follows tries false and is ignored;
            // back only dismisses, which gives false.
            Show(activity => new AlertDialog.Builder(activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(okText, (s, e) => result.TrySetResult(true))
                .SetNegativeButton(cancelText, (s, e) => result.TrySetResult(false))
                .Create(), () => result.TrySetResult(false));
            return result.Task;
        }

        /// <summary>
        /// e.Which is the index of the tapped text, so the items and the shown texts stay in the
        /// same order. Cancel and back call nothing.
        /// </summary>
        public void Selector(IList<SelectorItem> items, Action<SelectorItem> onSelected, string title, string cancelText)
        {
            Show(activity => new AlertDialog.Builder(activity)
                .SetTitle(title)
                .SetItems(items.Select(x => x.Text).ToArray(), (s, e) => onSelected(items[e.Which]))
                .SetNegativeButton(cancelText, (s, e) => { })
                .Create(), () => { });
        }

        private static void Show(Func<Activity, AlertDialog> create, Action onDismiss)
        {
            // The activity is read before the hop to the UI thread, so the dialog belongs to the
            // activity that was on top when the call was made.
            var activity = CurrentActivity;
            activity.RunOnUiThread(() =>
            {
                var dialog = create(activity);
                dialog.DismissEvent += (s, e) => onDismiss();
                dialog.Show();
            });
        }
    }
}
