// The host plays Android's part for the ValnoRo app here, where there is no phone: it points the core at
// the server replacement, starts MainApplication and the launcher activity on the Android stand-in
// (stubs/Android) and then acts as the user, one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ValnoRo.Core.Settings;
using ValnoRo.Droid;
using ValnoRo.Droid.PushNotifications;

namespace ValnoRo.Host
{
    /// <summary>
    /// Keeps one piece of state between commands, the count of toasts already printed; the screen,
    /// dialogs, menus and notifications are read again from AndroidHost for each command.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed once at start, and returned as the failure message for any command that no case
        /// accepts, such as "hold" with only one word.
        /// </summary>
        private const string Usage = "screen | tap ID [N] | hold ID N | type ID TEXT | menu ID|home | back | push TITLE BODY | tap notification N | tap marker N;"
            + " dialogs: tap LABEL|positive|negative|item N, type date YYYY-MM-DD, type time HH:MM";

        /// <summary>
        /// Index of the first toast in AndroidHost.Toasts that has not been printed yet, so each
        /// toast is printed once.
        /// </summary>
        private static int _toastsShown;

        public static void Main(string[] args)
        {
            // Walks up from the binary folder, then from the working folder, to the first folder
            // that holds the Android project file.
            var repo = FindRepo(AppContext.BaseDirectory) ?? FindRepo(Directory.GetCurrentDirectory());
            if (repo == null)
                throw new DirectoryNotFoundException("ValnoRo.Droid not found above " + AppContext.BaseDirectory);
            // The server address comes from the --server option, else from the VALNORO_SERVER
            // variable, else from the local default, so the option wins over the variable.
            SettingUriData.BaseUri = Option(args, "--server") ?? Environment.GetEnvironmentVariable("VALNORO_SERVER") ?? "http://127.0.0.1:5080";
            var dataDirectory = Path.GetFullPath(Option(args, "--data") ?? Path.Combine(repo, "ValnoRo.Droid", "host", "data"));
            AndroidHost.Register(typeof(Resource), Path.Combine(repo, "ValnoRo.Droid", "Resources"), dataDirectory);
            Console.WriteLine("server " + SettingUriData.BaseUri + ", data " + dataDirectory);
            Console.WriteLine(Usage);

            AndroidHost.StartApplication(new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
            AndroidHost.StartActivity(AndroidHost.FindLauncherActivity(typeof(Resource).Assembly));
            // Startup work runs until it comes to rest before the first command is read, and any
            // toasts it raised are printed.
            AndroidHost.RunUntilIdle();
            PrintToasts();

            // Lines are read on their own thread so that the main loop keeps running between commands.
            var lines = new BlockingCollection<string>();
            // The thread is a background thread, so a reader still blocked in ReadLine does not
            // keep the process alive. At end of input, CompleteAdding lets the loop below finish.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            // IsCompleted turns true only once adding is complete and every queued line has been
            // taken, so lines typed before end of input still run.
            while (!lines.IsCompleted)
            {
                // Waits up to 50 ms for a line; in the meantime, RunPending keeps the app's queued
                // work moving while no command arrives.
                if (!lines.TryTake(out var line, 50))
                {
                    AndroidHost.RunPending();
                    continue;
                }
                try
                {
                    var failure = Execute(line);
                    if (failure != null)
                        Console.WriteLine(failure);
                    AndroidHost.RunUntilIdle();
                }
                catch (Exception e)
                {
                    // Bad numbers end up here, such as "tap list x" making int.Parse fail; the
                    // loop then goes on with the next line.
                    Console.WriteLine("error: " + e);
                }
                PrintToasts();
            }
        }

        /// <summary>Runs one command; returns null when it was done, else why not.</summary>
        private static string Execute(string line)
        {
            // Quoted text becomes one word without its quotes: push "New order" "Ready now" gives
            // push, New order and Ready now.
            var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
            if (words.Count == 0)
                return null;
            // The top activity and the newest dialog are read once, before dispatch. An open
            // dialog changes where taps go and whether a date or time can be typed.
            var activity = AndroidHost.TopActivity;
            var dialog = AndroidHost.Dialogs.LastOrDefault();
            // Everything after the second word, joined by single spaces: push T a b gives the body
            // "a b", and runs of spaces collapse to one.
            var rest = string.Join(" ", words.Skip(2));
            // Cases are tried in order. "tap notification N" comes first, so it works over a
            // dialog, and "tap marker N" matches only when no dialog is open. Any other tap with a
            // dialog open goes to the dialog.
            switch (words[0])
            {
                case "screen":
                    PrintScreen();
                    return null;
                case "back":
                    return AndroidHost.Back() ? null : "nothing to go back from";
                case "tap" when words.Count == 3 && words[1] == "notification":
                    return AndroidHost.TapNotification(int.Parse(words[2])) ? null : "no notification " + words[2];
                case "tap" when words.Count == 3 && words[1] == "marker" && dialog == null:
                    var map = FindMap(activity?.Window.DecorView)?.Map;
                    // ElementAtOrDefault gives null for an index past the end, so a missing marker
                    // returns a message instead of throwing.
                    var marker = map?.Markers.ElementAtOrDefault(int.Parse(words[2]));
                    return marker != null && map.PerformMarkerClick(marker) ? null : "no marker " + words[2];
                case "tap" when words.Count >= 2 && dialog != null:
                    return TapDialog(dialog, words) ? null : "the dialog has no " + string.Join(" ", words.Skip(1));
                case "tap" when words.Count == 2 || words.Count == 3:
                    // Without N the item is -1, which Tap reads as the view itself.
                    return Tap(activity, words[1], words.Count == 3 ? int.Parse(words[2]) : -1);
                case "hold" when words.Count == 3:
                    // Long-presses child N of the view. A view that is not a group, a missing
                    // child or a press that returns false all give the message.
                    return (AndroidHost.FindView(activity, words[1]) as ViewGroup)?.GetChildAt(int.Parse(words[2]))?.PerformLongClick() == true ? null : "no long press on #" + words[1] + " item " + words[2];
                case "type" when words.Count >= 2 && dialog is DatePickerDialog datePicker && words[1] == "date":
                    var date = DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Android's date picker counts months from zero, so the month is lowered by
                    // one before UpdateDate.
                    datePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
                    return null;
                case "type" when words.Count >= 2 && dialog is TimePickerDialog timePicker && words[1] == "time":
                    var time = TimeSpan.ParseExact(rest, "hh\\:mm", CultureInfo.InvariantCulture);
                    timePicker.UpdateTime(time.Hours, time.Minutes);
                    return null;
                case "type" when words.Count >= 2:
                    return TypeText(activity, words[1], rest);
                case "menu" when words.Count == 2:
                    // "home" selects the up button's id; an unknown name gives item id 0.
                    var itemId = words[1] == "home" ? Android.Resource.Id.Home : FindMenuItem(activity, words[1])?.ItemId ?? 0;
                    return AndroidHost.SelectMenuItem(activity, itemId) ? null : "no menu item " + words[1];
                case "push" when words.Count >= 3:
                    // Delivers a push to the listener service as an intent with from, title and
                    // body extras. The title is words[1], so a title of several words needs
                    // quotes.
                    Application.Context.StartService(new Intent(Application.Context, typeof(PushGcmListenerService))
                        .PutExtra("from", "host").PutExtra("title", words[1]).PutExtra("body", rest));
                    return null;
                default:
                    return Usage;
            }
        }

        /// <summary>A tap on the view, or on item N of a list (a spinner selects item N).</summary>
        private static string Tap(Activity activity, string idName, int item)
        {
            var view = AndroidHost.FindView(activity, idName);
            if (view == null)
                return "no #" + idName;
            // A spinner given an item number gets that selection instead of a tap; with no number
            // it is tapped like any other view.
            if (view is Spinner spinner && item >= 0)
                spinner.SetSelection(item);
            else if (!AndroidHost.Tap(item < 0 ? view : (view as ViewGroup)?.GetChildAt(item)))
                return "no tap on #" + idName + (item < 0 ? "" : " item " + item);
            return null;
        }

        /// <summary>The first map of the view tree.</summary>
        private static MapView FindMap(View view)
        {
            // Searches depth-first in child order. A view that is not a group has no children to
            // search, and null gives null.
            if (view is MapView map)
                return map;
            var group = view as ViewGroup;
            return Enumerable.Range(0, group?.ChildCount ?? 0).Select(i => FindMap(group.GetChildAt(i))).FirstOrDefault(m => m != null);
        }

        /// <summary>Typing into a field, or into the search view of a menu item.</summary>
        private static string TypeText(Activity activity, string idName, string text)
        {
            // View ids are tried first, then menu items, so a search view in the options menu is
            // reached by its item's id.
            var view = AndroidHost.FindView(activity, idName) ?? FindMenuItem(activity, idName)?.ActionView;
            if (view is SearchView search)
            {
                search.SetQuery(text, false);
                return null;
            }
            if (view is TextView field)
                return AndroidHost.EnterText(field, text) ? null : "#" + idName + " is hidden or disabled";
            return "no field #" + idName;
        }

        /// <summary>A dialog's button (by its label or positive/negative/neutral) or list item (by its text or "item N").</summary>
        private static bool TapDialog(Dialog dialog, IList<string> words)
        {
            if (!(dialog is AlertDialog alert))
                return false;
            var label = string.Join(" ", words.Skip(1));
            // "tap item 1" picks index 1. Otherwise the label is looked up among the items, giving
            // -1 when absent, so the buttons are tried next.
            var item = words.Count == 3 && words[1] == "item" ? int.Parse(words[2]) : alert.Items.IndexOf(label);
            if (alert.ListView != null && item >= 0 && item < alert.Items.Count)
                return alert.ListView.PerformItemClick(null, item, item);
            // Matches the type name, as in "tap positive", or the button's text, ignoring case.
            // With no match, the default tuple's null Button gives false.
            var button = Buttons(alert).FirstOrDefault(b => string.Equals(label, b.Name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(label, b.Button.Text, StringComparison.OrdinalIgnoreCase)).Button;
            return button != null && button.PerformClick();
        }

        /// <summary>
        /// Positive, negative and neutral, in that order, named by the lowercased enum name;
        /// buttons the dialog lacks are left out.
        /// </summary>
        private static IEnumerable<(string Name, Button Button)> Buttons(AlertDialog alert)
            => new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
                .Select(type => (type.ToString().ToLowerInvariant(), alert.GetButton((int)type))).Where(b => b.Item2 != null);

        private static IMenuItem[] MenuItems(Activity activity)
        {
            var menu = AndroidHost.GetOptionsMenu(activity);
            return Enumerable.Range(0, menu?.Size() ?? 0).Select(i => menu.GetItem(i)).ToArray();
        }

        private static IMenuItem FindMenuItem(Activity activity, string idName)
            => MenuItems(activity).FirstOrDefault(item => AndroidHost.GetIdName(item.ItemId) == idName);

        private static void PrintScreen()
        {
            var activity = AndroidHost.TopActivity;
            Console.Write(activity == null ? "no activity\n" : AndroidHost.Describe(activity));
            foreach (var item in MenuItems(activity).Where(item => item.ActionView is SearchView))
                Console.WriteLine("  search #" + AndroidHost.GetIdName(item.ItemId) + " query=\"" + ((SearchView)item.ActionView).Query + "\"");
            foreach (var dialog in AndroidHost.Dialogs)
            {
                Console.WriteLine("dialog " + dialog.GetType().Name + " \"" + dialog.Title + "\"" + (dialog is AlertDialog a && a.Message != null ? " \"" + a.Message + "\"" : ""));
                if (!(dialog is AlertDialog alert))
                    continue;
                for (var i = 0; i < alert.Items.Count; i++)
                    Console.WriteLine("  item " + i + " \"" + alert.Items[i] + "\"");
                // The date and time are printed in the same forms that "type date" and "type time"
                // accept.
                if (alert is DatePickerDialog datePicker)
                    Console.WriteLine("  date " + datePicker.DatePicker.DateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                if (alert is TimePickerDialog timePicker)
                    Console.WriteLine("  time " + timePicker.HourOfDay.ToString("00") + ":" + timePicker.Minute.ToString("00"));
                foreach (var (name, button) in Buttons(alert))
                    Console.WriteLine("  button " + name + " \"" + button.Text + "\"");
            }
            foreach (var notification in AndroidHost.Notifications)
                Console.WriteLine("notification " + notification.Key + " \"" + notification.Value + "\"");
        }

        private static void PrintToasts()
        {
            var toasts = AndroidHost.Toasts;
            // Prints only the toasts added since the last call and moves the counter past them.
            for (; _toastsShown < toasts.Count; _toastsShown++)
                Console.WriteLine("toast \"" + toasts[_toastsShown].Text + "\"");
        }

        /// <summary>
        /// The value after the first occurrence of the option name; null when the name is absent or
        /// is the last argument.
        /// </summary>
        private static string Option(string[] args, string name)
            => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();

        private static string FindRepo(string start)
        {
            // Climbs parent folders up to the root; returns null when no folder holds the Android
            // project file.
            for (var directory = new DirectoryInfo(start); directory != null; directory = directory.Parent)
            {
                if (File.Exists(Path.Combine(directory.FullName, "ValnoRo.Droid", "ValnoRo.Droid.csproj")))
                    return directory.FullName;
            }
            return null;
        }
    }
}
