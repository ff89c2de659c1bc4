using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Interfaces;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Settings;
using ValnoRo.Core.Unit.Authorization.Models;
using ValnoRo.Core.Unit.Callouts.API.Abstractions;
using ValnoRo.Core.Unit.Callouts.DTO;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Directions.Abstractions;
using ValnoRo.Core.Unit.Directions.Models;
using ValnoRo.Core.Unit.OfflineData.Abstractions;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Patients.API.Interfaces;
using ValnoRo.Core.Unit.Services.Services.Abstractions;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.WorkSchedules.API.Abstractions;
using ValnoRo.Core.ViewModels;
using ValnoRo.Core.ViewModels.Autocompletes;
using ValnoRo.Core.ViewModels.CallOut;
using ValnoRo.Core.ViewModels.Payment;
using ValnoRo.Core.ViewModels.Profile;
using welbeTra.Core.Units.Payments.Models;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// The program's jobs, each driven through its screens against stubs/Server as a signed-in
    /// nurse (Anna Miller: callout-1 with order-1001, callout-2 with proceeded order-1002 and
    /// callout-3 without orders today).
    /// </summary>
    [Collection("App")]
    public class JobTests
    {
        static MainViewModel Main(SignedInApp app) => app.Platform.Shown.OfType<MainViewModel>().Last();

        static async Task<CallOutViewModel> CalloutList(SignedInApp app)
        {
            await Main(app).ShowCallOutCommand.ExecuteAsync();
            var list = app.Shown<CallOutViewModel>();
            await app.Until(() => list.CalloutList.ItemsSource?.Count > 0, "callouts listed");
            return list;
        }

        static async Task<CallOutInfoViewModel> OpenCallout(SignedInApp app, string id)
        {
            var list = app.Platform.Shown.OfType<CallOutViewModel>().LastOrDefault() ?? await CalloutList(app);
            await list.CalloutList.ShowOpenCallOutCommand.ExecuteAsync(list.CalloutList.ItemsSource.Single(x => x.Id == id));
            return app.Shown<CallOutInfoViewModel>();
        }

        /// <summary>
        /// Counts the callout's changes as the screens are told of them (by the app's own
        /// operations and by the socket's update_callout).
        /// </summary>
        static Func<int> Changes(string calloutId)
        {
            var count = 0;
            Mvx.Resolve<INotificationHubService>().OnCalloutChanged += (_, callout) =>
            {
                if (callout?.Id == calloutId) Interlocked.Increment(ref count);
            };
            return () => Volatile.Read(ref count);
        }

        static string[] Ids(CallOutViewModel list) => list.CalloutList.ItemsSource.Select(x => x.Id).OrderBy(x => x).ToArray();

        [Fact]
        public async Task SignIn_WrongPasswordStaysWithAnAlert_SeedCredentialsOpenTheMainScreen()
        {
            await using var app = await SignedInApp.Start(signIn: false);
            var authorization = app.Shown<AuthorizationViewModel>();

            authorization.Login = "5550100";
            authorization.Password = "wrong";
            await authorization.LoginCommand.ExecuteAsync();

            Assert.Equal(Translator.GetText("invalid_credentials"), Assert.Single(app.Platform.Alerts));
            app.Shown<AuthorizationViewModel>();

            authorization.Password = "nurse123";
            await authorization.LoginCommand.ExecuteAsync();

            app.Shown<MainViewModel>();
            Assert.Equal("5550100", ((Credentials)app.Platform.Settings[nameof(Credentials)]).Login);
            await app.Until(() => app.Sync == SyncStatus.Synced, "first sync");
            Assert.Single(app.Platform.Alerts);
        }

        [Fact]
        public async Task MainScreen_ListsTodaysOwnOpenCalloutsShowsSyncAndTheProfile()
        {
            await using var app = await SignedInApp.Start();
            var list = await CalloutList(app);

            Assert.Equal(new[] { "callout-1", "callout-2", "callout-3" }, Ids(list));
            var first = list.CalloutList.ItemsSource.Single(x => x.Id == "callout-1");
            Assert.Equal(("215 S Grand Ave W, Springfield", 1), (first.Address, first.PatientsCount));

            await list.CalloutList.TodayCommand.ExecuteAsync();
            await app.Until(() => list.SyncStatus == SyncStatus.Synced, "sync status shown");

            await Main(app).ShowProfileCommand.ExecuteAsync();
            Assert.Equal("Miller Anna J.", app.Shown<ProfileViewModel>().FullName);
        }

        [Fact]
        public async Task Filter_ShowsFinishedCalloutsOnlyWhenAsked()
        {
            await using var app = await SignedInApp.Start();
            var list = await CalloutList(app);
            await Mvx.Resolve<ICalloutOperationService>().CloseCallout("callout-3", PaymentType.Cash);
            await app.Until(() => Ids(list).Length == 2, "finished callout hidden");

            await list.CalloutList.ShowFilterCommand.ExecuteAsync();
            var filter = app.Shown<FilterViewModel>();
            Assert.False(filter.ShowFinishedCallouts);
            filter.ShowFinishedCallouts = true;
            await filter.SaveShowFinishedCallotsCommand.ExecuteAsync();

            app.Shown<CallOutViewModel>();
            await app.Until(() => Ids(list).Length == 3, "finished callout shown");
            Assert.Equal(CalloutStatusEnum.Finished, list.CalloutList.ItemsSource.Single(x => x.Id == "callout-3").CalloutStatus);
        }

        [Fact]
        public async Task CalloutInfo_ShowsOrdersServicesAndTotals_DeletingAnOrderReachesTheServer()
        {
            await using var app = await SignedInApp.Start();
            var info = await OpenCallout(app, "callout-1");

            Assert.Equal(("215 S Grand Ave W, Springfield, 215", "Grand Apartments"), (info.Address, info.BuildingName));
            Assert.Equal("order-1001", Assert.Single(info.OrdersItemsSource).Id);
            Assert.Equal("svc-visit", Assert.Single(info.CalloutServicesItemsSource).Id);
            Assert.Equal((18d, 25d, 43d), (info.OrdersTotalAmount, info.ServicesTotalAmount, info.TotalAmount));

            var changes = Changes("callout-1");

            await info.DeletePatientCommand.ExecuteAsync(info.OrdersItemsSource.Single());

            Assert.Empty(info.OrdersItemsSource);
            Assert.Empty((await app.ServerCallout("callout-1")).OrderIds);
            Assert.True((await app.ServerOrder("order-1001")).IsDeleted);
            // Once the server's own update_callout has come back too, the callout reopens without
            // the order's amount.
            await app.Until(() => changes() == 2, "the change and its socket update");
            var again = await OpenCallout(app, "callout-1");
            Assert.Empty(again.OrdersItemsSource);
            Assert.Equal((0d, 25d), (again.OrdersTotalAmount, again.TotalAmount));
        }

        [Fact]
        public async Task OrderInfo_ShowsTheOrderAndSavesBarcodeAndComment()
        {
            await using var app = await SignedInApp.Start();
            var info = await OpenCallout(app, "callout-1");
            await info.ShowOpenOrderCommand.ExecuteAsync(info.OrdersItemsSource.Single());
            var order = app.Shown<OrderInfoViewModel>();

            Assert.Equal(("Hughes Robert A.", "Brooks Helen K.", "1001-7Q2"), (order.PatientName, order.DoctorName, order.WebCode));
            Assert.Equal(new[] { "svc-cbc", "svc-glucose" }, order.ServicesItemsSource.Select(x => x.ServiceId).OrderBy(x => x));
            Assert.Equal(2, order.PreanalyticsTubesItemsSource.Count);
            Assert.Single(order.PreanalyticsQuestionsItemsSource);
            Assert.Equal(18d, order.TotalAmount);

            order.Barcode = "87654321";
            order.Comment = "Left arm, second try";
            await order.SaveCommand.ExecuteAsync();

            app.Shown<CallOutInfoViewModel>();
            var saved = await app.ServerOrder("order-1001");
            Assert.Equal((87654321L, "Left arm, second try", OrderStatus.SavedOrder), (saved.Barcode, saved.Comment, saved.Status));
        }

        [Fact]
        public async Task EditPatient_FromTheOrderSavesThePatientOnTheServer()
        {
            await using var app = await SignedInApp.Start();
            var info = await OpenCallout(app, "callout-1");
            await info.ShowOpenOrderCommand.ExecuteAsync(info.OrdersItemsSource.Single());
            var order = app.Shown<OrderInfoViewModel>();

            var (patient, edit) = await app.Open<EditPatientViewModel>(() => order.EditPatientCommand.ExecuteAsync());
            await app.Until(() => patient.Gender != Gender.Unknown, "patient loaded");
            Assert.Equal(("Hughes", "Robert", Gender.Male), (patient.LastName, patient.Name, patient.Gender));
            patient.Email = "robert.hughes@example.com";
            await patient.SavePatientCommand.ExecuteAsync();
            await edit;

            Assert.Equal("robert.hughes@example.com", order.PatientEmail);
            var onServer = (await Mvx.Resolve<IPatientsApiService>().GetPatientsInfo(new List<string> { "pat-1" })).Result.Patients.Single();
            Assert.Equal(("robert.hughes@example.com", "Hughes", "+15550123456"), (onServer.Email, onServer.LastName, onServer.Phone));
        }

        [Fact]
        public async Task Pickers_FillANewOrderWithPatientDoctorServiceAndDiscount()
        {
            await using var app = await SignedInApp.Start();
            var info = await OpenCallout(app, "callout-3");
            await info.CreateNewOrderCommand.ExecuteAsync();
            var order = app.Shown<OrderInfoViewModel>();

            var (patients, pick) = await app.Open<AutocompleteDoctorPatientViewModel>(() => order.SelectPatientCommand.ExecuteAsync());
            patients.SearchQuery = "Lopez";
            await app.Until(() => patients.ItemsSource?.Count == 1, "patient found");
            patients.SelectionChangedCommand.Execute(patients.ItemsSource[0]);
            await pick;

            var (doctors, pickDoctor) = await app.Open<AutocompleteDoctorPatientViewModel>(() => order.SelectDoctorCommand.ExecuteAsync());
            doctors.SearchQuery = "Endocrine";
            await app.Until(() => doctors.ItemsSource?.Count == 1, "doctor found");
            doctors.SelectionChangedCommand.Execute(doctors.ItemsSource[0]);
            await pickDoctor;

            var (services, pickService) = await app.Open<AutocompleteOrderServicesViewModel>(() => order.AddServiceCommand.ExecuteAsync());
            await app.Until(() => services.ItemsSource?.Count > 0, "services listed");
            services.SelectionChangedCommand.Execute(services.ItemsSource.Single(x => x.Service.ServiceId == "svc-tsh"));
            await pickService;

            var (discounts, pickDiscount) = await app.Open<AutocompleteDiscountsViewModel>(() => order.SelectDiscountCommand.ExecuteAsync());
            await app.Until(() => discounts.ItemsSource != null, "discounts listed");
            discounts.SelectionChangedCommand.Execute(discounts.ItemsSource.Single(x => x.Id == "disc-senior"));
            await pickDiscount;

            Assert.Equal(("Lopez Maria ", "Nguyen Sarah T."), (order.PatientName, order.DoctorName));
            await app.Until(() => order.DiscountAmount == 1.5, "discount applied");
            Assert.Equal((15d, 13.5), (order.ServicesTotalAmount, order.TotalAmount));

            await order.SaveCommand.ExecuteAsync();

            app.Shown<CallOutInfoViewModel>();
            var orderId = Assert.Single((await app.ServerCallout("callout-3")).OrderIds);
            var saved = await app.ServerOrder(orderId);
            Assert.Equal(("pat-4", "doc-3", "disc-senior", 13.5), (saved.PatientId, saved.DoctorId, saved.DiscountId, saved.Amount));
            Assert.Equal("svc-tsh", Assert.Single(saved.OrdersServices).ServiceId);
        }

        [Fact]
        public async Task CalloutServicesPicker_ChangesTheServicesAndTheirTotal()
        {
            await using var app = await SignedInApp.Start();
            var info = await OpenCallout(app, "callout-3");

            var (picker, edit) = await app.Open<AutocompleteCalloutServicesViewModel>(() => info.EditServicesCommand.ExecuteAsync());
            await app.Until(() => picker.ItemsSource != null, "callout services listed");
            Assert.Equal(new[] { "svc-visit" }, picker.ItemsSource.Where(x => x.IsChecked).Select(x => x.Id));
            picker.SearchQuery = "urgent";
            picker.SelectionChangedCommand.Execute(Assert.Single(picker.ItemsSource));
            var changes = Changes("callout-3");
            picker.SaveServicesCommand.Execute();
            await edit;

            Assert.Equal((80d, 80d), (info.ServicesTotalAmount, info.TotalAmount));
            Assert.Equal(new[] { "svc-visit", "svc-visit-urgent" }, (await app.ServerCallout("callout-3")).ServiceIds.OrderBy(x => x));
            await app.Until(() => changes() == 1, "the socket update");
            var again = await OpenCallout(app, "callout-3");
            Assert.Equal(new[] { "svc-visit", "svc-visit-urgent" }, again.CalloutServicesItemsSource.Select(x => x.Id).OrderBy(x => x));
        }

        [Fact]
        public async Task Payment_InCashNeedsEnoughMoneyThenClosesTheCallout()
        {
            await using var app = await SignedInApp.Start();
            var info = await OpenCallout(app, "callout-3");

            await info.PlacementCommand.ExecuteAsync();
            await app.Shown<PaymentsMethodViewModel>().PeymentCommand.ExecuteAsync(PaymentType.Cash);
            var payment = app.Shown<PaymentViewModel>();
            Assert.Equal((25d, true), (payment.OrderPrice, payment.IsCashTypePayment));

            payment.UserMoney = "20";
            await payment.PayCommand.ExecuteAsync();
            Assert.Equal(Translator.GetText("NotEnoughMoney"), Assert.Single(app.Platform.Alerts));

            payment.UserMoney = "30,50";
            Assert.Equal(5.5, payment.OddMoney);
            await payment.PayCommand.ExecuteAsync();

            app.Shown<PaymentsMethodViewModel>();
            var closed = await app.ServerCallout("callout-3");
            Assert.Equal(CalloutStatusEnum.Finished, closed.Status);
            Assert.NotNull(closed.ExecutionDateTime);
        }

        [Fact]
        public async Task Payment_IsRefusedWhileAnOrderIsNotProceeded()
        {
            await using var app = await SignedInApp.Start();
            var info = await OpenCallout(app, "callout-1");

            await info.PlacementCommand.ExecuteAsync();

            Assert.Equal(Translator.GetText("NotAllOrdersProceeded"), Assert.Single(app.Platform.Alerts));
            app.Shown<CallOutInfoViewModel>();
        }

        [Fact]
        public async Task Map_ShowsTheCalloutsAndGetsARouteThroughThem()
        {
            await using var app = await SignedInApp.Start();
            await CalloutList(app);
            await Main(app).ShowMapCommand.ExecuteAsync();
            var map = app.Shown<MapViewModel>();
            var points = map.CalloutList.ItemsSource.Select(x => new Location { Lat = x.Lat.Value, Lon = x.Lon.Value }).ToList();
            Assert.Equal(3, points.Count);

            var route = await Mvx.Resolve<IGoogleDirectionsService>().GetDirectionToWaypoint(points);

            Assert.True(route.OperationSucceeded);
            var drawn = Decode(Assert.Single(route.Result.Routes).OverviewPolyline.Points);
            Assert.Equal(points.Select(x => (x.Lat, x.Lon)), drawn);
        }

        /// <summary>
        /// The encoded-polyline format the map draws.
        /// </summary>
        static List<(double, double)> Decode(string text)
        {
            var result = new List<(double, double)>();
            int index = 0, lat = 0, lon = 0;
            int Next()
            {
                int shift = 0, value = 0, chunk;
                do
                {
                    chunk = text[index++] - 63;
                    value |= (chunk & 0x1f) << shift;
                    shift += 5;
                } while (chunk >= 0x20);
                return (value & 1) != 0 ? ~(value >> 1) : value >> 1;
            }

            while (index < text.Length)
            {
                lat += Next();
                lon += Next();
                result.Add((lat / 1e5, lon / 1e5));
            }

            return result;
        }

        [Fact]
        public async Task WorkSchedule_AddsAnIntervalAtAnAddressForTheDayAndSavesIt()
        {
            await using var app = await SignedInApp.Start();
            await Main(app).ShowProfileCommand.ExecuteAsync();
            await app.Shown<ProfileViewModel>().ShowWorkingDaysCommand.ExecuteAsync();
            var calendar = app.Shown<CalendarViewModel>();
            await app.Until(() => calendar.Calendar.Calendar.ItemsSource?.Count > 0, "calendar filled");
            var today = calendar.Calendar.CalendarSource.Single(x => x.IsToday);
            Assert.False(today.HasEvent);

            await calendar.SelectionChangedCommand.ExecuteAsync(today);
            var day = app.Shown<WorkingDaysViewModel>();
            var (addresses, selectAddress) = await app.Open<SelectAddressViewModel>(() => day.SelectAddressCommand.ExecuteAsync());
            addresses.SelectionChangedCommand.Execute(addresses.ItemsSource.Single(x => x.Id == "ua-2"));
            await selectAddress;
            var (add, addSchedule) = await app.Open<AddScheduleViewModel>(() => day.AddScheduleCommand.ExecuteAsync());
            add.FromDateTime = DateTime.Today.AddHours(9);
            add.ToDateTime = DateTime.Today.AddHours(13).AddMinutes(30);
            await add.SaveScheduleCommand.ExecuteAsync();
            await addSchedule;
            Assert.Equal("09:00 - 13:30", Assert.Single(day.ItemsSource).DateIntervalString);

            await day.SaveChangesCommand.ExecuteAsync();

            app.Shown<CalendarViewModel>();
            Assert.True(calendar.Calendar.CalendarSource.Single(x => x.IsToday).HasEvent);
            var stored = (await Mvx.Resolve<IWorkSchedulesApiService>().GetWorkSchedules(new List<string> { "u-nurse-1" }, DateTime.Today, DateTime.Today)).Result.WorkSchedules["u-nurse-1"];
            var interval = Assert.Single(Assert.Single(stored).DayWorkSchedules);
            Assert.Equal((DateTime.Today.AddHours(9), DateTime.Today.AddHours(13.5)), (interval.From, interval.To));
        }

        [Fact]
        public async Task Sync_DownloadsReferenceDataAndTheCalloutsOrders()
        {
            await using var app = await SignedInApp.Start();

            Assert.Equal(new[] { "svc-visit", "svc-visit-far", "svc-visit-urgent" }, (await Mvx.Resolve<IServiceCacheService>().GetServicesForCallout()).Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(new[] { "disc-checkup", "disc-senior" }, (await Mvx.Resolve<IDiscountCacheService>().GetDiscountsForOrder()).Select(x => x.Id).OrderBy(x => x));
            var info = await OpenCallout(app, "callout-2");
            var order = Assert.Single(info.OrdersItemsSource);
            Assert.Equal(("order-1002", "Carter", OrderStatus.ProceededOrder), (order.Id, order.PatientLastName, order.Status));
        }

        [Fact]
        public async Task Sync_QueuesAClosingWhileTheServerIsUnreachableAndSendsItLater()
        {
            await using var app = await SignedInApp.Start();
            var list = await CalloutList(app);
            var server = SettingUriData.BaseUri;
            SettingUriData.BaseUri = "http://127.0.0.1:9";

            await Mvx.Resolve<ICalloutOperationService>().CloseCallout("callout-3", PaymentType.Card);

            await app.Until(() => Ids(list).Length == 2, "closed callout hidden");
            Assert.Equal("close_callout", Assert.Single(await Mvx.Resolve<IOfflineCommandsOperationService>().GetOfflineCommands()).Command);
            SettingUriData.BaseUri = server;
            Assert.NotEqual(CalloutStatusEnum.Finished, (await app.ServerCallout("callout-3")).Status);

            Assert.True(await Mvx.Resolve<IOfflineSyncService>().SyncOfflineData());

            Assert.Empty(await Mvx.Resolve<IOfflineCommandsOperationService>().GetOfflineCommands());
            Assert.Equal(CalloutStatusEnum.Finished, (await app.ServerCallout("callout-3")).Status);
        }

        [Fact]
        public async Task Socket_CalloutClosedElsewhereLeavesTheList()
        {
            await using var app = await SignedInApp.Start();
            var list = await CalloutList(app);

            // Sent straight to the server, as from another device: the local data learns it only
            // from the socket's update_callout.
            var sent = await Mvx.Resolve<ICalloutsApiService>().CloseCallout(new CloseCalloutData { Id = "callout-2", Type = PaymentType.Cash, DateTime = DateTime.Now });
            Assert.True(sent.OperationSucceeded);

            await app.Until(() => Ids(list).Length == 2, "callout-2 gone from the list");
            Assert.Equal(new[] { "callout-1", "callout-3" }, Ids(list));
        }

        [Fact]
        public async Task Push_RegistersTheDeviceTokenWithTheServer()
        {
            await using var app = await SignedInApp.Start();

            var result = await Mvx.Resolve<IDevicePushService>().RegisterDeviceForPushNotifications("push-token-1");

            Assert.True(result.OperationSucceeded);
        }

        [Fact]
        public async Task Logout_ByTheUserClearsCredentialsAndDataAndOpensSignIn()
        {
            await using var app = await SignedInApp.Start();
            await Main(app).ShowProfileCommand.ExecuteAsync();

            await app.Shown<ProfileViewModel>().LogoutCommand.ExecuteAsync();

            app.Shown<AuthorizationViewModel>();
            Assert.Null(app.Platform.Settings[nameof(Credentials)]);
            Assert.Empty(await Mvx.Resolve<ICalloutCacheService>().GetAllCallouts());
        }

        [Fact]
        public async Task Logout_HappensByItselfWhenTheServerNoLongerKnowsTheSession()
        {
            await using var app = await SignedInApp.Start();
            var list = await CalloutList(app);
            var url = app.Server.Urls.First();
            await app.Server.DisposeAsync();
            // The same address, a new server that never issued this session.
            await using var other = await ValnoRo.Server.Program.StartAsync(url);

            list.CalloutList.ReloadCommand.Execute();

            await app.Until(() => app.Platform.Shown.Last() is AuthorizationViewModel, "sign-in shown");
            Assert.Contains(Translator.GetText("AuthorizationErrorPlsRelogin"), app.Platform.Alerts);
            Assert.Null(app.Platform.Settings[nameof(Credentials)]);
        }
    }
}
