using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Iid;
using Android.Gms.Maps;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValnoRo.Core;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Activation.DTO;
using ValnoRo.Core.Unit.Activation.Enums;
using ValnoRo.Core.Unit.Authorization.DTO;
using ValnoRo.Core.Unit.Callouts.DTO;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Factories;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.OfflineData.Abstractions;
using ValnoRo.Core.Unit.Orders.DTO;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Droid;
using ValnoRo.Droid.Adapters;
using ValnoRo.Droid.PushNotifications;
using ValnoRo.Droid.Views;
using ValnoRo.Droid.Views.Autocompletes;
using ValnoRo.Droid.Views.Payments;
using ValnoRo.Server;
using welbeTra.Core.Units.Payments.Models;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// Each job of the design run as a user runs it: the Android app as it is joined (MainApplication,
    /// Setup, launcher, layouts, bindings) on the Android stand-in, against stubs/Server in-process,
    /// driven by the layouts' view ids as ValnoRo.Droid/host does. The nurse is the seed's Anna
    /// Miller: today callout-1 (order-1001, saved), callout-2 (order-1002, proceeded), callout-3 (no orders).
    /// </summary>
    [Collection("App")]
    public class AndroidAppTests
    {
        static readonly (string Address, double Lat, double Lon)[] TodaysCallouts =
        {
            ("215 S Grand Ave W, Springfield", 39.789, -89.661),
            ("3100 Chatham Rd, Springfield", 39.752, -89.704),
            ("1801 E Cook St, Springfield", 39.796, -89.628),
        };

        static WebApplication _server;
        static string _data;

        static AndroidAppTests()
        {
            // Each app started here keeps a pool thread blocked in the core's socket message loop
            // (one app a process on a phone); enough threads keep the later apps from waiting for more.
            ThreadPool.SetMinThreads(100, 100);
        }

        // 1. Start

        [Fact]
        public void Start_OpensActivationThenSignInThenTheMainScreenAsTheStoredStateSays() => Run(() =>
        {
            Activate();
            Restart();
            Until<AuthorizationActivity>();
            SignIn();
            Restart();
            Until<MainActivity>();
            Until(() => Rows("rvCalloutList") == 3, "the day's callouts");
        });

        [Fact]
        public void Start_EveryViewModelIsBuiltWithItsServices() => Run(() =>
        {
            var locator = Mvx.Resolve<IMvxViewModelLocator>();
            var viewModels = typeof(App).Assembly.GetTypes()
                .Where(t => typeof(IMvxViewModel).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace.StartsWith("ValnoRo.Core.ViewModels"));

            foreach (var type in viewModels)
            {
                Assert.IsType(type, locator.Load(type));
            }
        });

        // 2. Activation

        [Fact]
        public void Activation_AWrongCodeIsRefusedTheSeedCodeBindsTheDevice() => Run(() =>
        {
            Type("etActivationCode", "111111");
            Tap("ActivationCodeButton");
            Assert.Equal(Translator.GetText("invalid_activation"), Answer());
            Assert.IsType<ActivationActivity>(AndroidHost.TopActivity);

            Activate();
            Assert.Equal(Mvx.Resolve<IUniqueDeviceIdService>().UniqueDeviceId, (string)Held("activation_codes", x => (string)x["code"] == "482913")["device_id"]);
        });

        // 3. Sign-in

        [Fact]
        public void SignIn_AnEmptyFieldOrAWrongPasswordIsRefusedTheSeedCredentialsOpenTheMainScreen() => Run(() =>
        {
            Activate();
            Tap("LogInButton");
            Assert.Equal(Translator.GetText("WrongLoginString"), Answer());
            Type("etLogIn", "5550100");
            Type("etPassword", "wrong");
            Tap("LogInButton");
            Assert.Equal(Translator.GetText("invalid_credentials"), Answer());
            Assert.IsType<AuthorizationActivity>(AndroidHost.TopActivity);

            Type("etPassword", "nurse123");
            Tap("LogInButton");
            Until<MainActivity>();
        });

        // 4. Main screen

        [Fact]
        public void MainScreen_ListsTheDaysCalloutsShowsTheSyncStatusAndTheProfile() => Run(() =>
        {
            // A second order in the first callout: a count shows from two patients on.
            Arrange(state =>
            {
                var order = (JObject)state.Find("orders", "order-1001").DeepClone();
                order["id"] = "order-1009";
                state.Get("orders").Add(order);
                ((JArray)state.Find("callouts", "callout-1")["order_ids"]).Add("order-1009");
                // 51 copies more, two to a change time: the sync's first page of 50 ends inside a pair.
                foreach (var (name, id) in new[] { ("services", "svc-visit"), ("discounts", "disc-senior"), ("callouts", "callout-4"), ("orders", "order-1001"),
                    ("materials", "mat-edta"), ("material_categories", "mcat-1"), ("service_categories", "cat-callout"), ("department_service_info", "dsi-visit") })
                {
                    var items = state.Get(name);
                    items.AddRange(Enumerable.Range(0, 51).Select(i => { var copy = (JObject)state.Find(name, id).DeepClone(); copy["id"] = id + "-" + i; return copy; }));
                    for (var i = 0; i < items.Count; i++)
                        items[i]["updated"] = 1 + (i + 1) / 2;
                }
            });
            SignIn();

            Assert.Equal(TodaysCallouts.Select(c => c.Address), Column("rvCalloutList", "tvAddress"));
            Assert.Equal(new[] { "2", "1", "0" }, Column("rvCalloutList", "tvCount"));
            Assert.Equal(new[] { ViewStates.Visible, ViewStates.Gone, ViewStates.Gone }, Cells("rvCalloutList", "tvCount").Select(x => x.Visibility));
            Until(() => Cells("rvCalloutList", "ivPatientIcon").All(x => Image(x) == "@drawable/user_orange"), "the open callouts' orange icons");
            Assert.Equal(ViewStates.Gone, View("tvEmptyList").Visibility);
            Assert.Equal(DateTime.Today.ToString("dddd, dd.MM.yyyy"), Text("tvDate"));
            Until(() => PanelColour() == "#FF1CC272", "the panel green (synced)");
            var db = Mvx.Resolve<IDataContextService>();
            Assert.Equal((60, 53, 55), Task.Run(async () => ((await db.ServicesRepository.GetAll()).Count, (await db.DiscountsRepository.GetAll()).Count, (await db.CalloutsRepository.GetAll()).Count)).Result);
            Assert.Equal((54, 55, 52, 53, 60), Task.Run(async () => ((await db.OrdersRepository.GetAll()).Count, (await db.MaterialsRepository.GetAll()).Count,
                (await db.MaterialCategoriesRepository.GetAll()).Count, (await db.ServiceCategoriesRepository.GetAll()).Count, (await db.DepartmentServiceInfoRepository.GetAll()).Count)).Result);

            ProfileTab();
            Assert.Equal(1, ((Android.Support.V4.View.ViewPager)View("viewPager")).CurrentItem);
            Assert.Equal("Miller Anna J.", Text("tvProfileName"));
        });

        // 5. Filter

        [Fact]
        public void Filter_ShowsTheFinishedCalloutOnlyWhenAsked() => Run(() =>
        {
            Arrange(state => state.Find("callouts", "callout-3")["status"] = 3);
            SignIn(rows: 2);

            Menu(Resource.Id.menu_filter);
            Until<FilterActivity>();
            Assert.False(((CompoundButton)View("sSwitch")).Checked);
            Tap("sSwitch");
            Menu(Resource.Id.action_save);

            Until<MainActivity>();
            Until(() => Rows("rvCalloutList") == 3, "the finished callout listed");
            Assert.Equal(Translator.GetText("FinishedCalloutStatusString"), Column("rvCalloutList", "tvStatus")[2]);
            Until(() => Image(Cell("rvCalloutList", 2, "ivPatientIcon")) == "@drawable/user_green", "the finished callout's green icon");
        });

        // 6. Callout info

        [Fact]
        public void CalloutInfo_ShowsTheCalloutDeletesAnOrderAndAddsOne() => Run(() =>
        {
            SignIn();
            OpenCallout(0);
            Assert.Equal(("215 S Grand Ave W, Springfield, 215", "Grand Apartments", "Apartment 4B, ring twice"),
                (Text("tvCalloutAddressDescription"), Text("tvCalloutTargetPlaceDescription"), Text("tvCalloutCommentToAddress")));
            Assert.Equal(new[] { "Hughes Robert A." }, Column("rvCalloutOrders", "tvPatientName"));
            Assert.Equal(new[] { "Home visit - 25 UAH" }, Column("rvCalloutServices", "tvCalloutServiceName"));
            Assert.Equal(("18", "25", "43"), (Text("tvOrdersSum"), Text("tvServicesSum"), Text("tvToPay")));
            Until(() => Image(Cell("rvCalloutOrders", 0, "ivPatient")) == "@drawable/user_orange", "the saved order's orange icon");

            Hold("rvCalloutOrders", 0);
            Assert.Equal(Translator.GetText("RemoveOrderString"), Answer());
            Until(() => Rows("rvCalloutOrders") == 0, "the order gone");
            Until(() => View("tvEmptyList").Visibility == ViewStates.Visible, "nothing here");
            Assert.Equal(ViewStates.Gone, View("rvCalloutOrders").Visibility);
            Assert.True((bool)Held("orders", "order-1001")["deleted"]);
            Assert.Equal(25, (double)Held("callouts", "callout-1")["total_amount"]);

            Tap("tvAddOrder");
            Until<OrderInfoActivity>();
            Tap("tvSave");
            Until<CallOutInfoActivity>();
            Until(() => Rows("rvCalloutOrders") == 1, "the new order listed");
            Assert.Equal(Translator.GetText("SavedOrderStatusString"), Column("rvCalloutOrders", "tvStatus")[0]);
            var added = (string)Assert.Single(Held("callouts", "callout-1")["order_ids"]);
            Assert.NotEqual("order-1001", added);
            Assert.NotNull(Held("orders", added));

            // A services edit the server refuses (the callout deleted there meanwhile) is shown and the picker stays.
            Arrange(state => state.Find("callouts", "callout-1")["deleted"] = true);
            Tap("tvEditServices");
            Until<AutocompleteCalloutServicesActivity>();
            TapItem("rvServices", "cbCheckBoxService", "Urgent home visit (within 2 hours)");
            Menu(Resource.Id.menu_done);
            Assert.Equal(Translator.GetText("callout_not_found"), Answer());
            Pump();
            Assert.IsType<AutocompleteCalloutServicesActivity>(AndroidHost.TopActivity);

            // A callout given to another nurse meanwhile is gone from the device while still listed: its
            // screen opens empty and paying leads on to the payment methods.
            Back();
            Back();
            Until<MainActivity>();
            Arrange(state => state.Find("callouts", "callout-3")["responsible_user_id"] = "u-nurse-2");
            Post(SecondSession(), "404", "edit_callout_services", new EditCalloutData("callout-3", new List<string>()));
            Until(() => Task.Run(() => Mvx.Resolve<ICalloutCacheService>().GetCallout("callout-3")).Result == null, "callout-3 gone from the device");
            TapItem("rvCalloutList", 2);
            Until<CallOutInfoActivity>();
            Tap("tvPay");
            Until<PaymentsMethodActivity>();
        });

        // 7. Order info

        [Fact]
        public void OrderInfo_SavesTheOrderWithAChangedServiceADiscountAndABarcode() => Run(() =>
        {
            SignIn();
            OpenOrder();
            Assert.Equal(("1001-7Q2", "Hughes Robert A.", "Brooks Helen K."), (Text("tvWebcode"), Text("tvPatientName"), Text("tvDoctorName")));
            Assert.Equal(new[] { "Glucose, fasting", "Complete blood count" }, Column("rvServices", "tvServiseName"));
            Assert.Equal(new[] { "EDTA tube", "Fluoride tube" }, Column("rvTubesFromPreanalytics", "tvTubes"));
            Assert.Equal("18", Text("tvToPay"));

            Tap(Cell("rvServices", 0, "tvDeleteService"));
            Answer();
            Until(() => Rows("rvServices") == 1 && Text("tvToPay") == "12", "the glucose test removed");
            Tap("tvServiceButton");
            Until<AutocompleteOrderServicesActivity>();
            TapItem("rvServices", "tvName", "Thyroid-stimulating hormone (TSH)");
            Until<OrderInfoActivity>();
            Tap("tvDiscountName");
            Until<AutocompleteDiscountActivity>();
            TapItem("rvDiscounts", "tvDiscountName", "Seniors 10%");
            Until<OrderInfoActivity>();
            Until(() => Text("tvServicesSum") == "27" && Text("tvDiscountPrice") == "2.7", "the totals with the discount");
            Assert.Equal(("Seniors 10%", "24.3"), (Text("tvDiscountName"), Text("tvToPay")));
            Type("etNumberDiscount", "SN-7");
            Type("etBarcode", "87654321");
            // The main loop is held until the server has the order, so that any socket message about it
            // comes before the app's own recount of the callout, as on a slow answer.
            Assert.True(AndroidHost.Tap(View("tvSave")));
            Assert.True(SpinWait.SpinUntil(() => (double)Held("orders", "order-1001")["amount"] == 24.3, 5000));
            Thread.Sleep(500);

            Until<CallOutInfoActivity>();
            // Counted once: 18 becomes 24.3 (30.6 if the app's own change came back to it over the socket).
            Until(() => Text("tvOrdersSum") != "18", "the callout's new orders sum");
            Assert.Equal(("24.3", "49.3"), (Text("tvOrdersSum"), Text("tvToPay")));
            var saved = Held("orders", "order-1001");
            Assert.Equal(("disc-senior", "SN-7", 87654321L, 24.3), ((string)saved["discount_id"], (string)saved["discount_number"], (long)saved["barcode"], (double)saved["amount"]));
            Assert.Equal(new[] { "svc-cbc", "svc-tsh" }, saved["orders_services"].Select(x => (string)x["service_id"]).OrderBy(x => x));

            // A second service removed as the first removal's preanalytics arrive (the server held until
            // the second is asked, their answer then handled after the second removal): the tubes shown
            // are those of the one service left.
            TapItem("rvCalloutOrders", 0);
            Until<OrderInfoActivity>();
            Tap("tvServiceButton");
            Until<AutocompleteOrderServicesActivity>();
            TapItem("rvServices", "tvName", "Urinalysis");
            Until(() => Rows("rvServices") == 3 && Text("tvLoadingState") == "Loaded", "the urinalysis added");
            AlertDialog confirm;
            lock (State.Lock)
            {
                Tap(Cell("rvServices", 0, "tvDeleteService"));
                Answer();
                Tap(Cell("rvServices", 0, "tvDeleteService"));
                confirm = (AlertDialog)Dialog();
            }
            Thread.Sleep(1000);
            Assert.True(confirm.GetButton((int)DialogButtonType.Positive).PerformClick());
            Until(() => Text("tvLoadingState") == "Loaded", "the preanalytics");
            Assert.Single(Column("rvTubesFromPreanalytics", "tvTubes"));

            // Proceeding an order whose callout has left the device meanwhile (given to another nurse)
            // still stores the proceeded order.
            Arrange(state => state.Find("callouts", "callout-1")["responsible_user_id"] = "u-nurse-2");
            Post(SecondSession(), "404", "edit_callout_services", new EditCalloutData("callout-1", new List<string>()));
            Until(() => Task.Run(() => Mvx.Resolve<ICalloutCacheService>().GetCallout("callout-1")).Result == null, "callout-1 gone from the device");
            Tap("tvProceed");
            Answer();
            Answer();
            Until(() => Task.Run(() => Mvx.Resolve<IOrderCacheService>().GetOrderView("order-1001")).Result?.Status == OrderStatus.ProceededOrder, "the proceeded order stored");

            // A proceeded order's services are not cleared, as they are not removed one by one.
            Until<CallOutInfoActivity>();
            Back();
            OpenCallout(1);
            TapItem("rvCalloutOrders", 0);
            Until<OrderInfoActivity>();
            Until(() => Text("tvStatus") == Translator.GetText("ProceededOrderStatusString") && Rows("rvServices") == 1, "the proceeded order");
            Tap("tvClearButton");
            Assert.Equal(Translator.GetText("CannotRemoveServicesFromProceededOrder"), Answer());
            Assert.Equal(1, Rows("rvServices"));

            // A new order whose proceeding the server refuses (its callout deleted there meanwhile) stays on screen.
            Back();
            Tap("tvAddOrder");
            Until<OrderInfoActivity>();
            Tap("clPatient");
            Until<AutocompleteDoctorPatientActivity>();
            Search("Lopez");
            TapItem("rvPatients", "tvName", "Lopez Maria");
            Until<OrderInfoActivity>();
            Tap("tvServiceButton");
            Until<AutocompleteOrderServicesActivity>();
            TapItem("rvServices", "tvName", "Complete blood count");
            Until<OrderInfoActivity>();
            Type("etBarcode", "11223344");
            Arrange(state => state.Find("callouts", "callout-2")["deleted"] = true);
            Tap("tvProceed");
            Answer();
            Assert.Equal(Translator.GetText("callout_not_found"), Answer());
            Pump();
            Assert.IsType<OrderInfoActivity>(AndroidHost.TopActivity);
        });

        // 8. Edit patient

        [Fact]
        public void EditPatient_SavesTheChangedEmailAndBirthdayOnTheServerAndShowsThemOnTheOrder() => Run(() =>
        {
            SignIn();
            OpenOrder();
            Tap("tvEditPatient");
            Until<EditPatientActivity>();
            Until(() => Text("etLastName") == "Hughes", "the patient loaded");
            Type("etEmail", "robert.hughes@example.com");
            Tap("clDate");
            var picker = Assert.IsType<DatePickerDialog>(Dialog());
            picker.UpdateDate(1948, 2, 15);
            Answer();
            Menu(Resource.Id.action_save);

            Until<OrderInfoActivity>();
            Until(() => Text("tvEmail") == "robert.hughes@example.com", "the new email on the order");
            Assert.Equal("15.03.1948", Text("tvBirthDayPatient"));
            var patient = Held("patients", "pat-1");
            Assert.Equal(("robert.hughes@example.com", "Hughes"), ((string)patient["email"], (string)patient["last_name"]));
            Assert.StartsWith("1948-03-15", (string)patient["birthday"]);

            // A save the server refuses (a new order's patient, none chosen yet, has no id) is shown and the input stays.
            Back();
            Until<CallOutInfoActivity>();
            Tap("tvAddOrder");
            Until<OrderInfoActivity>();
            Tap("tvEditPatient");
            Until<EditPatientActivity>();
            Type("etLastName", "Novak");
            Type("etFirstName", "Petra");
            Tap("clGender");
            Assert.True(((AlertDialog)Dialog()).ListView.PerformItemClick(null, 1, 1));
            Tap("clDate");
            Assert.IsType<DatePickerDialog>(Dialog()).UpdateDate(1980, 4, 2);
            Answer();
            Menu(Resource.Id.action_save);
            Assert.Equal(Translator.GetText("invalid_data"), Answer());
            Pump();
            Assert.IsType<EditPatientActivity>(AndroidHost.TopActivity);
            Assert.Equal("Novak", Text("etLastName"));
        });

        // 9. Pickers (the order's services and discounts are picked in 7)

        [Fact]
        public void Pickers_ChangeTheOrdersPatientAndDoctorAndTheCalloutsServices() => Run(() =>
        {
            SignIn();
            OpenOrder();
            Tap("clPatient");
            Until<AutocompleteDoctorPatientActivity>();
            Search("Lopez");
            TapItem("rvPatients", "tvName", "Lopez Maria");
            Until<OrderInfoActivity>();
            Tap("tvDoctorName");
            Until<AutocompleteDoctorPatientActivity>();
            Search("Endocrine");
            TapItem("rvPatients", "tvName", "Nguyen Sarah T.");
            Until<OrderInfoActivity>();
            Assert.Equal(("Lopez Maria ", "Nguyen Sarah T."), (Text("tvPatientName"), Text("tvDoctorName")));
            Tap("tvSave");
            Until<CallOutInfoActivity>();
            var order = Held("orders", "order-1001");
            Assert.Equal(("pat-4", "doc-3"), ((string)order["patient_id"], (string)order["doctor_id"]));

            Tap("tvEditServices");
            Until<AutocompleteCalloutServicesActivity>();
            Search("urgent");
            TapItem("rvServices", "cbCheckBoxService", "Urgent home visit (within 2 hours)");
            Menu(Resource.Id.menu_done);
            Until<CallOutInfoActivity>();
            Until(() => Rows("rvCalloutServices") == 2 && Text("tvServicesSum") == "80", "the urgent visit added");
            Assert.Equal(new[] { "svc-visit", "svc-visit-urgent" }, Held("callouts", "callout-1")["service_ids"].Select(x => (string)x).OrderBy(x => x));

            // The department's callout services withdrawn, none is offered: Done saves the empty pick.
            Arrange(state => state.Get("department_service_info").Where(x => ((string)x["service_id"]).StartsWith("svc-visit")).ToList()
                .ForEach(x => { x["deleted"] = true; state.Touch(x); }));
            Back();
            Until<MainActivity>();
            Tap("tvToday");
            Until(() => Task.Run(() => Mvx.Resolve<IServiceCacheService>().GetServicesForCallout()).Result.Count == 0, "the services withdrawn");
            TapItem("rvCalloutList", 0);
            Until<CallOutInfoActivity>();
            Tap("tvEditServices");
            Until<AutocompleteCalloutServicesActivity>();
            Until(() =>
            {
                // Done is passed over while the list loads.
                if (AndroidHost.TopActivity is AutocompleteCalloutServicesActivity)
                    AndroidHost.SelectMenuItem(AndroidHost.TopActivity, Resource.Id.menu_done);
                return AndroidHost.TopActivity is CallOutInfoActivity;
            }, "the empty pick saved");
            Until(() => !Held("callouts", "callout-1")["service_ids"].Any(), "the callout's services cleared");
        });

        // 10. Payment and payment method

        [Fact]
        public void Payment_IsRefusedWithAnOrderNotProceededClosesTheCalloutInCashAndShowsACloseRefusedByTheServer() => Run(() =>
        {
            SignIn();
            OpenCallout(0);
            Tap("tvPay");
            Assert.Equal(Translator.GetText("NotAllOrdersProceeded"), Answer());
            Back();

            Pay(2, "tvCash");
            Assert.True(AndroidHost.IsShown(View("clCash")));
            Assert.Equal("25", Text("tvToPay"));
            Type("etReceivedFromCustomer", "20");
            Tap("tvPay");
            Assert.Equal(Translator.GetText("NotEnoughMoney"), Answer());
            Type("etReceivedFromCustomer", "30,50");
            Assert.Equal("5.5", Text("tvOddMoney"));
            Tap("tvPay");
            Until<PaymentsMethodActivity>();
            Assert.Equal((3, (int)PaymentType.Cash), ((int)Held("callouts", "callout-3")["status"], (int)Held("callouts", "callout-3")["payment_type"]));
            Back();
            Back();
            Until<MainActivity>();
            Until(() => Rows("rvCalloutList") == 2, "the paid callout gone from the list");

            // By card no money is entered (LiqPay is reached from no screen), so paying goes on to the close;
            // a close the server refuses (the callout deleted there meanwhile) is shown and the screen stays.
            Pay(1, "tvCard");
            Assert.False(AndroidHost.IsShown(View("clCash")));
            Arrange(state => state.Find("callouts", "callout-2")["deleted"] = true);
            Tap("tvPay");
            Assert.Equal(Translator.GetText("callout_not_found"), Answer());
            Pump();
            Assert.IsType<PaymentActivity>(AndroidHost.TopActivity);
            Assert.Equal(1, (int)Held("callouts", "callout-2")["status"]);
        });

        // 11. Map

        [Fact]
        public void Map_DrawsAMarkerPerCalloutAndTheRouteAndAMarkerTapShowsItsCallout() => Run(() =>
        {
            SignIn();
            Menu(Resource.Id.action_map);

            Until<MapActivity>();
            var map = ((MapView)View("mvMap")).Map;
            Until(() => map.Markers.Count == TodaysCallouts.Length && map.Polylines.Count == 1, "the markers and the route");
            var expected = TodaysCallouts.Select(c => (c.Lat, c.Lon)).OrderBy(p => p).ToList();
            Assert.Equal(expected, map.Markers.Select(m => (m.Position.Latitude, m.Position.Longitude)).OrderBy(p => p));
            var route = Assert.Single(map.Polylines);
            Assert.Equal(expected, route.Points.Select(p => (Math.Round(p.Latitude, 5), Math.Round(p.Longitude, 5))).OrderBy(p => p));

            Assert.False(AndroidHost.IsShown(View("smvSelectedMarker")));
            map.PerformMarkerClick(map.Markers.Single(m => m.Position.Latitude == TodaysCallouts[1].Lat));
            Until(() => AndroidHost.IsShown(View("smvSelectedMarker")), "the marker's callout");
            Assert.Equal(TodaysCallouts[1].Address, Text("tvAddress"));
        });

        // 12. Work schedule

        [Fact]
        public void WorkSchedule_AddsAnIntervalAtAnAddressForTodayAndSavesIt() => Run(() =>
        {
            // No seeded schedules: no other day of the month has any.
            Arrange(state => state.Get("work_schedules").Clear());
            SignIn();
            ProfileTab();
            Tap("tvMyTimetable");
            Until<CalendarActivity>();
            Until(() => Today() != null, "the month");
            // A calendar adapter made with the screen's binding context sizes its days as the screen's does.
            var calendar = (CalendarActivity)AndroidHost.TopActivity;
            var grid = (GridView)View("cvWorkCalendar");
            var adapter = new CalendarAdapter(calendar, (IMvxAndroidBindingContext)calendar.BindingContext) { ItemTemplateId = Resource.Layout.item_calendar_day, ItemsSource = ((CalendarAdapter)grid.Adapter).ItemsSource };
            Assert.Equal(Today().LayoutParameters.Width, adapter.GetView(1, null, grid).LayoutParameters.Width);
            Tap(Today());

            Until<WorkingDaysActivity>();
            Tap("clAddress");
            Until<SelectAddressActivity>();
            TapItem("rvAddresses", "tvAddress", "North clinic, 1200 N 5th St");
            Until<WorkingDaysActivity>();
            Until(() => Text("tvAddress") == "North clinic, 1200 N 5th St", "the address chosen");
            Tap("vAddButton");
            Until<AddScheduleActivity>();
            Tap("tvDateFrom");
            Assert.IsType<TimePickerDialog>(Dialog()).UpdateTime(9, 0);
            Answer();
            Tap("tvDateTo");
            Assert.IsType<TimePickerDialog>(Dialog()).UpdateTime(13, 30);
            Answer();
            Menu(Resource.Id.action_save);
            Until<WorkingDaysActivity>();
            Until(() => Rows("rvTimetableItem") == 1, "the interval listed");
            Assert.Equal(new[] { "09:00 - 13:30" }, Column("rvTimetableItem", "tvTime"));
            Menu(Resource.Id.action_save);

            Until<CalendarActivity>();
            Until(() => AndroidHost.IsShown(Today()?.FindViewById(Resource.Id.vEvent)), "today marked");
            var held = Held("work_schedules", x => (string)x["user_id"] == "u-nurse-1" && ((string)x["day"]).StartsWith(DateTime.Today.ToString("yyyy-MM-dd")));
            Assert.Equal("ua-2", (string)held["address_id"]);
            var interval = Assert.Single(held["day_work_schedules"]);
            Assert.Equal((DateTime.Today.AddHours(9), DateTime.Today.AddHours(13.5)), (DateTime.Parse((string)interval["from"]), DateTime.Parse((string)interval["to"])));

            // A step onto a day (of the month) without schedules shows neither today's address nor its interval.
            Tap(Today());
            Until<WorkingDaysActivity>();
            Until(() => Rows("rvTimetableItem") == 1, "today's interval");
            Tap(DateTime.Today.AddDays(1).Month == DateTime.Today.Month ? "ivNext" : "ivPrev");
            Until(() => Rows("rvTimetableItem") == 0, "no interval");
            Assert.Equal("", Text("tvAddress"));
        });

        // 13. Sync and the offline queue

        [Fact]
        public void Sync_APaymentWhileTheServerIsDownIsQueuedAndSentWhenItIsUp() => Run(() =>
        {
            SignIn();
            var server = SettingUriData.BaseUri;
            using var down = new LoopbackServer(_ => null);
            SettingUriData.BaseUri = down.BaseUri;

            Pay(2, "tvCash");
            Type("etReceivedFromCustomer", "25");
            Tap("tvPay");
            Until<PaymentsMethodActivity>();
            Back();
            Back();
            Until<MainActivity>();
            Until(() => Rows("rvCalloutList") == 2, "the paid callout gone from the list");
            Assert.Equal(0, (int)Held("callouts", "callout-3")["status"]);
            Tap("tvToday");
            Until(() => PanelColour() == "#FF00A8FF", "the panel blue (syncing)");
            // The failed push is tried again after a pause, not at once.
            var tried = down.Requests.Count;
            AndroidHost.RunUntilIdle(3000, 3000);
            Assert.InRange(down.Requests.Count - tried, 0, 1);

            // Meanwhile the socket drops and opens again (as its adapter reports it): only the new run reports.
            var paused = Mvx.Resolve<ISynchronizeService>().SynchronizeDevice();
            Mvx.Resolve<IInternalNotificationHubService>().SocketChanged(SocketStatus.Connecting);
            SettingUriData.BaseUri = server;
            Mvx.Resolve<IInternalNotificationHubService>().SocketChanged(SocketStatus.Connected);
            Until(() => PanelColour() == "#FF1CC272", "the panel green (synced)");
            Until(() => paused.IsCompleted, "the paused run ended");
            Pump();
            Assert.Equal("#FF1CC272", PanelColour());
            Assert.Equal(3, (int)Held("callouts", "callout-3")["status"]);
            Assert.Empty(Task.Run(() => Mvx.Resolve<IOfflineCommandsOperationService>().GetOfflineCommands()).Result);
        });

        // 14. Live updates over the socket

        [Fact]
        public void Socket_ACalloutClosedElsewhereLeavesTheListAnOrderChangedElsewhereShowsInItsCallout() => Run(() =>
        {
            // The day's callouts are another nurse's at first: the list starts empty, and they join it when given to her.
            var callouts = new[] { "callout-1", "callout-2", "callout-3" };
            Arrange(state => Array.ForEach(callouts, id => state.Find("callouts", id)["responsible_user_id"] = "u-nurse-2"));
            SignIn(rows: 0);
            Until(() => PanelColour() == "#FF1CC272", "the panel green (synced)");
            // Sent from a second session of the nurse, as from another device: the app learns it from the socket.
            var elsewhere = SecondSession();
            foreach (var id in callouts)
            {
                Arrange(state => state.Find("callouts", id)["responsible_user_id"] = "u-nurse-1");
                Post(elsewhere, "404", "edit_callout_services", new { id, service_ids = Held("callouts", id)["service_ids"] });
            }
            Until(() => Rows("rvCalloutList") == 3, "the callouts given to the nurse");
            Post(elsewhere, "404", "close_callout", new CloseCalloutData { Id = "callout-2", Type = PaymentType.Cash, DateTime = DateTime.Now });
            Until(() => Rows("rvCalloutList") == 2, "callout-2 gone from the list");
            Assert.Equal(new[] { TodaysCallouts[0].Address, TodaysCallouts[2].Address }, Column("rvCalloutList", "tvAddress"));

            Post(elsewhere, ResponseStatus.Authorized.ToString(), "update_order_barcode", new UpdateOrderBarcodeData("order-1001", 123));
            Until(() => Task.Run(() => Mvx.Resolve<IOrderCacheService>().GetOrderView("order-1001")).Result.Status == OrderStatus.BarcodeFix, "the order's new status from the socket");
            // The open screens are told of callouts only: the changed order shows when its callout is opened.
            OpenCallout(0);
            Until(() => Column("rvCalloutOrders", "tvStatus")[0] == Translator.GetText("BarcodeFixStatusString"), "the order's new status");
        });

        // 15. Push

        [Fact]
        public void Push_TheTokenIsRegisteredAtSignInAPushIsPostedOnlyOutsideTheAppAndOpensIt() => Run(() =>
        {
            SignIn();
            var token = InstanceID.GetInstance(Application.Context).GetToken("YOUR_GCM_SENDER_ID", "GCM", null);
            Until(() => Held("push_tokens", x => (string)x["user_id"] == "u-nurse-1")?["pushtoken"]?.ToString() == token, "the token on the server");

            Push("Shown in the app", "not posted");
            while (AndroidHost.TopActivity != null)
                Back();
            Push("Callout moved", "Tomorrow 10:00");

            // GCM delivers off the main thread: the later push being posted, the earlier has been handled.
            Until(() => AndroidHost.Notifications.Count > 0, "a notification");
            var notification = Assert.Single(AndroidHost.Notifications);
            Assert.Equal("Callout moved: Tomorrow 10:00", notification.Value.ToString());
            Assert.True(AndroidHost.TapNotification(notification.Key));
            Until<MainActivity>();
            Assert.Empty(AndroidHost.Notifications);

            // A chat message without a key is posted as any other.
            Mvx.Resolve<INotifyService>().SendLocalNotification(new LocalNotification { Type = LocalNotificationType.ChatMessage, Title = "Chat", Text = "Hello" });
            Assert.Equal("Chat: Hello", Assert.Single(AndroidHost.Notifications).Value.ToString());
        });

        // 16. Logout

        [Fact]
        public void Logout_ByTheUserOpensSignInAndTheAppStartsThereAgain() => Run(() =>
        {
            SignIn();
            ProfileTab();
            Tap("tvExit");
            Until<AuthorizationActivity>();
            Restart();
            Until<AuthorizationActivity>();

            // Started while the server is unreachable (its silent sign-in fails), signed out and in again.
            SignIn();
            var server = SettingUriData.BaseUri;
            SettingUriData.BaseUri = "http://127.0.0.1:9";
            Restart();
            Until<MainActivity>();
            AndroidHost.RunUntilIdle(500, 2000);
            ProfileTab();
            Tap("tvExit");
            Until<AuthorizationActivity>();
            SettingUriData.BaseUri = server;
            SignIn();
            ProfileTab();
            Until(() => Text("tvProfileName") == "Miller Anna J.", "the profile of the new session");
        });

        [Fact]
        public void Logout_OnUnauthorizedAfterAnAlertOpensSignIn() => Run(() =>
        {
            SignIn();
            var url = _server.Urls.First();
            Task.Run(() => _server.DisposeAsync().AsTask()).Wait();
            // The same address, a new server that never issued this session.
            _server = Task.Run(() => ValnoRo.Server.Program.StartAsync(url)).Result;

            Tap("tvReload");
            Assert.Equal(Translator.GetText("AuthorizationErrorPlsRelogin"), Answer());
            Until<AuthorizationActivity>();
        });

        // The shared start, sign-in and driving.

        /// <summary>
        /// A fresh install (new data folder) against a fresh server: the app is started as Android
        /// starts it, the test walks it, then the app and the server are ended.
        /// </summary>
        static void Run(Action walk)
        {
            var context = SynchronizationContext.Current;
            _data = Path.Combine(Path.GetTempPath(), "valnoro-droid-" + Guid.NewGuid().ToString("N"));
            _server = ValnoRo.Server.Program.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            try
            {
                SettingUriData.BaseUri = _server.Urls.First();
                StartApp();
                Until<ActivationActivity>();
                walk();
            }
            finally
            {
                // The app's last requests are let reach this server (the next test's knows none of its sessions).
                AndroidHost.RunUntilIdle(500, 2000);
                EndApp();
                SynchronizationContext.SetSynchronizationContext(context);
                _server.DisposeAsync().AsTask().GetAwaiter().GetResult();
                try { Directory.Delete(_data, true); } catch (IOException) { }
            }
        }

        static void StartApp()
        {
            AndroidHost.Register(typeof(Resource), Path.Combine(FindRepo(), "ValnoRo.Droid", "Resources"), _data);
            AndroidHost.StartApplication(new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
            AndroidHost.StartActivity(AndroidHost.FindLauncherActivity(typeof(Resource).Assembly));
        }

        /// <summary>
        /// As a kill of the app's process: the stand-in drops its activities, the core's web socket
        /// (static, as the process is on a phone) is closed.
        /// </summary>
        static void EndApp()
        {
            AndroidHost.Reset();
            SynchronizationContext.SetSynchronizationContext(null);
            if (Mvx.CanResolve<ISocketAdapterService>())
                Mvx.Resolve<ISocketAdapterService>().CloseAsync().Wait();
        }

        static void Restart()
        {
            EndApp();
            StartApp();
        }

        /// <summary>
        /// Changes the server's data before the app first reads it.
        /// </summary>
        static void Arrange(Action<ServerState> change)
        {
            lock (State.Lock) change(State);
        }

        static ServerState State => (ServerState)_server.Services.GetService(typeof(ServerState));

        /// <summary>
        /// What the server now holds (a copy).
        /// </summary>
        static JObject Held(string collection, string id) => Held(collection, x => (string)x["id"] == id);

        static JObject Held(string collection, Func<JObject, bool> which)
        {
            lock (State.Lock) return (JObject)State.Get(collection).FirstOrDefault(which)?.DeepClone();
        }

        /// <summary>
        /// The nurse signed in on a second device (the seed's second code): its session token.
        /// </summary>
        static string SecondSession()
        {
            var device = (string)Post(null, "100", "activation", new ActivationData("731605", "second-device", DeviceType.Mobile));
            return (string)Post(device, "200", "login", new AuthorizationData("5550100", "nurse123"));
        }

        /// <summary>
        /// A request in the app's envelope, sent as another device sends it; hands back the answer's token.
        /// </summary>
        static JToken Post(string token, string type, string command, object data)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, token == null ? SettingUriData.PublicRestUri : SettingUriData.PrivateRestUri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(ServerRequestsFactory.CreateServerRestRequest(type, "1", command, data)))
            };
            request.Headers.Add(SettingUriData.SecureHeader, token ?? string.Empty);
            using (var client = new HttpClient())
                return JObject.Parse(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result).SelectToken("data.token");
        }

        static void Activate()
        {
            Type("etActivationCode", "482913");
            Tap("ActivationCodeButton");
            Until<AuthorizationActivity>();
        }

        static void SignIn(int rows = 3)
        {
            if (AndroidHost.TopActivity is ActivationActivity)
                Activate();
            Type("etLogIn", "5550100");
            Type("etPassword", "nurse123");
            Tap("LogInButton");
            Until<MainActivity>();
            Until(() => Rows("rvCalloutList") == rows, "the day's callouts");
        }

        /// <summary>
        /// The list's callout, once its screen has loaded (its services come last).
        /// </summary>
        static void OpenCallout(int row)
        {
            TapItem("rvCalloutList", row);
            Until<CallOutInfoActivity>();
            Until(() => Rows("rvCalloutServices") > 0, "the callout loaded");
        }

        static void ProfileTab() => Tap(((ViewGroup)View("tabLayout")).GetChildAt(1));

        static void OpenOrder()
        {
            OpenCallout(0);
            TapItem("rvCalloutOrders", 0);
            Until<OrderInfoActivity>();
            Until(() => Text("tvLoadingState") == "Loaded", "the preanalytics");
        }

        /// <summary>
        /// From the list, the callout's payment screen by the given method.
        /// </summary>
        static void Pay(int callout, string method)
        {
            OpenCallout(callout);
            Tap("tvPay");
            Until<PaymentsMethodActivity>();
            Tap(method);
            Until<PaymentActivity>();
        }

        /// <summary>
        /// Pumps the main loop until the condition holds (network calls answer in their own time).
        /// </summary>
        static void Until(Func<bool> done, string what)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!Holds(done))
            {
                Assert.True(DateTime.UtcNow < deadline, "waited in vain for " + what + " on\n"
                    + (AndroidHost.TopActivity == null ? "no activity" : AndroidHost.Describe(AndroidHost.TopActivity)));
                Pump();
            }
        }

        static bool Holds(Func<bool> condition)
        {
            try { return condition(); }
            catch (Xunit.Sdk.XunitException) { return false; }
            catch (ArgumentOutOfRangeException) { return false; }
        }

        /// <summary>
        /// Runs what the main loop has (a loop kept busy, e.g. by a sync retrying, is left after a moment).
        /// </summary>
        static void Pump() => AndroidHost.RunUntilIdle(20, 200);

        static void Until<TActivity>() => Until(() => AndroidHost.TopActivity is TActivity, typeof(TActivity).Name);

        static View View(string id)
            => AndroidHost.FindView(AndroidHost.TopActivity, id) ?? throw new Xunit.Sdk.XunitException("no #" + id + " in\n" + AndroidHost.Describe(AndroidHost.TopActivity));

        static string Text(string id) => ((TextView)View(id)).Text;

        static int Rows(string list) => ((ViewGroup)View(list)).ChildCount;

        static View Cell(string list, int row, string id) => ((ViewGroup)View(list)).GetChildAt(row).FindViewById((int)typeof(Resource.Id).GetField(id).GetValue(null));

        static View[] Cells(string list, string id) => Enumerable.Range(0, Rows(list)).Select(i => Cell(list, i, id)).ToArray();

        /// <summary>
        /// The texts of one view of each row of a list.
        /// </summary>
        static string[] Column(string list, string id) => Cells(list, id).Select(x => ((TextView)x).Text).ToArray();

        static string Image(View view) => ((ImageView)view).ImageSource;

        static void Type(string id, string text)
        {
            Assert.True(AndroidHost.EnterText((TextView)View(id), text), "#" + id + " takes no text");
            Pump();
        }

        static void Tap(string id) => Tap(View(id));

        static void Tap(View view)
        {
            Assert.True(AndroidHost.Tap(view), "no tap on " + AndroidHost.Describe(view));
            Pump();
        }

        static void TapItem(string list, int row) => Tap(((ViewGroup)View(list)).GetChildAt(row));

        /// <summary>
        /// Taps the row of the list whose view shows the text (once the list shows it).
        /// </summary>
        static void TapItem(string list, string id, string text)
        {
            Until(() => Column(list, id).Contains(text), "\"" + text + "\" in #" + list);
            TapItem(list, Array.IndexOf(Column(list, id), text));
        }

        static void Hold(string list, int row)
        {
            Assert.True(((ViewGroup)View(list)).GetChildAt(row).PerformLongClick(), "no long press on #" + list + " row " + row);
            Pump();
        }

        static void Menu(int itemId)
        {
            Until(() => AndroidHost.GetOptionsMenu(AndroidHost.TopActivity)?.FindItem(itemId) != null, "the menu item");
            Assert.True(AndroidHost.SelectMenuItem(AndroidHost.TopActivity, itemId));
            Pump();
        }

        static void Back()
        {
            AndroidHost.Back();
            Pump();
        }

        /// <summary>
        /// Types into the search view of the screen's menu.
        /// </summary>
        static void Search(string query)
        {
            Until(() => AndroidHost.GetOptionsMenu(AndroidHost.TopActivity)?.FindItem(Resource.Id.menu_search) != null, "the search");
            ((SearchView)AndroidHost.GetOptionsMenu(AndroidHost.TopActivity).FindItem(Resource.Id.menu_search).ActionView).SetQuery(query, false);
            Pump();
        }

        static Dialog Dialog()
        {
            Until(() => AndroidHost.Dialogs.Count > 0, "a dialog");
            return AndroidHost.Dialogs.Last();
        }

        /// <summary>
        /// Taps the dialog's positive button (OK, Yes, Set); hands back its message.
        /// </summary>
        static string Answer()
        {
            var dialog = (AlertDialog)Dialog();
            Assert.True(dialog.GetButton((int)DialogButtonType.Positive).PerformClick());
            Until(() => !AndroidHost.Dialogs.Contains(dialog), "the dialog closed");
            return dialog.Message;
        }

        /// <summary>
        /// The sync status panel's colour.
        /// </summary>
        static string PanelColour() => (View("clGreen").Background as GradientDrawable)?.Color.ToString();

        /// <summary>
        /// Today's cell of the calendar's month grid (which starts with the last days of the month before), once filled.
        /// </summary>
        static View Today()
        {
            var grid = (GridView)View("cvWorkCalendar");
            var days = Enumerable.Range(0, grid.ChildCount).Select(i => (grid.GetChildAt(i)?.FindViewById(Resource.Id.tvDay) as TextView)?.Text).ToList();
            var first = days.IndexOf("1");
            return first < 0 ? null : grid.GetChildAt(first + DateTime.Today.Day - 1);
        }

        static void Push(string title, string body)
        {
            Application.Context.StartService(new Intent(Application.Context, typeof(PushGcmListenerService))
                .PutExtra("from", "test").PutExtra("title", title).PutExtra("body", body));
            Pump();
        }

        static string FindRepo()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "ValnoRo.Droid", "ValnoRo.Droid.csproj")))
                directory = directory.Parent ?? throw new DirectoryNotFoundException("ValnoRo.Droid");
            return directory.FullName;
        }
    }
}
