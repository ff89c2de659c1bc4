using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Droid;
using ValnoRo.Droid.PushNotifications;
using ValnoRo.Droid.Views;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// The Android app as it is joined (MainApplication, Setup, launcher, layouts, bindings) on the
    /// Android stand-in, against stubs/Server in-process, driven as 002_ValnoRoDroid/host does.
    /// </summary>
    [Collection("App")]
    public class AndroidAppTests
    {
        /// <summary>
        /// The seed's callouts of today for 5550100 (stubs/Server/seed.json), in list order.
        /// </summary>
        static readonly (string Address, double Lat, double Lon)[] TodaysCallouts =
        {
            ("215 S Grand Ave W, Springfield", 39.789, -89.661),
            ("3100 Chatham Rd, Springfield", 39.752, -89.704),
            ("1801 E Cook St, Springfield", 39.796, -89.628),
        };

        [Fact]
        public void FirstWalkActivatesSignsInAndListsTheDaysCallouts() => Run(() =>
        {
            SignIn();

            var list = (ViewGroup)View("rvCalloutList");
            var addresses = Enumerable.Range(0, list.ChildCount)
                .Select(i => ((TextView)list.GetChildAt(i).FindViewById(Resource.Id.tvAddress)).Text);
            Assert.Equal(TodaysCallouts.Select(c => c.Address), addresses);
        });

        [Fact]
        public void PushIsPostedOnlyWhileTheAppIsNotInTheForegroundAndItsTapOpensTheMainScreen() => Run(() =>
        {
            SignIn();

            Push("Shown in the app", "not posted");

            // Back out of the app (the activation screen stays under the main screen).
            while (AndroidHost.TopActivity != null)
            {
                AndroidHost.Back();
                AndroidHost.RunUntilIdle();
            }
            Push("Callout moved", "Tomorrow 10:00");

            // GCM delivers off the main thread: the later push being posted, the earlier has been handled.
            Until(() => AndroidHost.Notifications.Count > 0, "a notification");
            var notification = Assert.Single(AndroidHost.Notifications);
            Assert.Equal("Callout moved: Tomorrow 10:00", notification.Value.ToString());

            Assert.True(AndroidHost.TapNotification(notification.Key));
            Until<MainActivity>();
            Assert.Empty(AndroidHost.Notifications);
        });

        [Fact]
        public void MapDrawsAMarkerPerCalloutAndTheRouteThroughThem() => Run(() =>
        {
            SignIn();

            Assert.True(AndroidHost.SelectMenuItem(AndroidHost.TopActivity, Resource.Id.action_map));

            Until<MapActivity>();
            var map = ((MapView)View("mvMap")).Map;
            Until(() => map.Markers.Count == TodaysCallouts.Length && map.Polylines.Count == 1, "the markers and the route");
            var expected = TodaysCallouts.Select(c => (c.Lat, c.Lon)).OrderBy(p => p).ToList();
            Assert.Equal(expected, map.Markers.Select(m => (m.Position.Latitude, m.Position.Longitude)).OrderBy(p => p));
            var route = Assert.Single(map.Polylines);
            Assert.Equal(expected, route.Points.Select(p => (Math.Round(p.Latitude, 5), Math.Round(p.Longitude, 5))).OrderBy(p => p));
        });

        /// <summary>
        /// A fresh install (new data folder) against a fresh server: the app is started as Android
        /// starts it, the test walks it, then the app and the server are ended.
        /// </summary>
        static void Run(Action walk)
        {
            var context = SynchronizationContext.Current;
            var data = Path.Combine(Path.GetTempPath(), "valnoro-droid-" + Guid.NewGuid().ToString("N"));
            var server = ValnoRo.Server.Program.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            try
            {
                SettingUriData.BaseUri = server.Urls.First();
                AndroidHost.Register(typeof(Resource), Path.Combine(FindRepo(), "002_ValnoRoDroid", "Resources"), data);
                AndroidHost.StartApplication(new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
                AndroidHost.StartActivity(AndroidHost.FindLauncherActivity(typeof(Resource).Assembly));
                Until<ActivationActivity>();
                walk();
            }
            finally
            {
                AndroidHost.Reset();
                SynchronizationContext.SetSynchronizationContext(context);
                // The core's web socket is static (as the process is on a phone): closed here, as its end would.
                if (Mvx.CanResolve<ISocketAdapterService>())
                    Mvx.Resolve<ISocketAdapterService>().CloseAsync().Wait();
                server.DisposeAsync().AsTask().GetAwaiter().GetResult();
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }

        static void SignIn()
        {
            Type("etActivationCode", "482913");
            Tap("ActivationCodeButton");
            Until<AuthorizationActivity>();
            Type("etLogIn", "5550100");
            Type("etPassword", "nurse123");
            Tap("LogInButton");
            Until<MainActivity>();
            Until(() => ((ViewGroup)View("rvCalloutList")).ChildCount == TodaysCallouts.Length, "the day's callouts");
        }

        /// <summary>
        /// Pumps the main loop until the condition holds (network calls answer in their own time).
        /// </summary>
        static void Until(Func<bool> done, string what)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < deadline, "waited in vain for " + what + " on\n"
                    + (AndroidHost.TopActivity == null ? "no activity" : AndroidHost.Describe(AndroidHost.TopActivity)));
                AndroidHost.RunUntilIdle(50, 500);
            }
        }

        static void Until<TActivity>() => Until(() => AndroidHost.TopActivity is TActivity, typeof(TActivity).Name);

        static View View(string id)
            => AndroidHost.FindView(AndroidHost.TopActivity, id) ?? throw new Xunit.Sdk.XunitException("no #" + id + " in\n" + AndroidHost.Describe(AndroidHost.TopActivity));

        static void Type(string id, string text)
        {
            Assert.True(AndroidHost.EnterText((TextView)View(id), text));
            AndroidHost.RunUntilIdle();
        }

        static void Tap(string id)
        {
            Assert.True(AndroidHost.Tap(View(id)));
            AndroidHost.RunUntilIdle();
        }

        static void Push(string title, string body)
        {
            Application.Context.StartService(new Intent(Application.Context, typeof(PushGcmListenerService))
                .PutExtra("from", "test").PutExtra("title", title).PutExtra("body", body));
            AndroidHost.RunUntilIdle();
        }

        static string FindRepo()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "002_ValnoRoDroid", "ValnoRo.Droid.csproj")))
                directory = directory.Parent ?? throw new DirectoryNotFoundException("002_ValnoRoDroid");
            return directory.FullName;
        }
    }
}
