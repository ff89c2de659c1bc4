/*
 * Exercises the data layer against a real SQLite file, one per test, because xUnit builds a new
 * DatabaseTests for every test and its field creates a new TestDatabase. TestDatabase makes a
 * unique temporary folder and hands the connection wrapper file paths inside it, and Dispose
 * deletes the folder. TestSettings answers only the "Profile" key, which gives ProfileService the
 * department that department-filtered queries compare against. Each test seeds repositories
 * directly through the data context. It then calls a cache, sync, discount or offline-queue
 * service and checks both the returned values and the rows left in the tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Enums;
using ValnoRo.Core.Common.Services;
using ValnoRo.Core.PlatformAbstractions;
using ValnoRo.Core.Unit.Addresses.Entities;
using ValnoRo.Core.Unit.Addresses.Services.Implementation;
using ValnoRo.Core.Unit.Callouts.Entities;
using ValnoRo.Core.Unit.Callouts.Enums;
using ValnoRo.Core.Unit.Callouts.Services.Implementation;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.PlatformInterfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Database.Services;
using ValnoRo.Core.Unit.Discounts.DbViews;
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Discounts.Services.Implementation;
using ValnoRo.Core.Unit.Network.Models;
using ValnoRo.Core.Unit.OfflineData.Entities;
using ValnoRo.Core.Unit.OfflineData.Factories;
using ValnoRo.Core.Unit.OfflineData.Services;
using ValnoRo.Core.Unit.Orders.Entities;
using ValnoRo.Core.Unit.Orders.Models;
using ValnoRo.Core.Unit.Orders.Services.Implementatons;
using ValnoRo.Core.Unit.Patients.Entities;
using ValnoRo.Core.Unit.Patients.Services.Implementations;
using ValnoRo.Core.Unit.Services.Entities;
using ValnoRo.Core.Unit.Services.Services.Implementations;
using ValnoRo.Core.Unit.User.Models;
using ValnoRo.Core.Unit.User.Services;
using welbeTra.Core.Units.Discounts.Enums;
using Xunit;

namespace ValnoRo.Tests
{
    /// <summary>
    /// The platform's database path: a file in a fresh temporary folder.
    /// </summary>
    internal sealed class TestDatabase : IDatabaseConnectionService, IDisposable
    {
        /// <summary>
        /// The Guid in "N" format is 32 hex digits without hyphens, so each instance gets its own
        /// folder and no two tests share a database file.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "valnoro-tests-" + Guid.NewGuid().ToString("N"));

        public TestDatabase()
        {
            // The folder must exist before any database file is opened in it. The context is built
            // only after that, and it is given this object, so the wrapper asks GetConnection for
            // its file paths.
            Directory.CreateDirectory(_folder);
            Context = new DataContextService(new SqliteConnectionWrapperService(this));
        }

        public IDataContextService Context { get; }

        /// <summary>
        /// Returns a file path rather than a connection string, so every database name the wrapper
        /// asks for becomes a file inside this test's folder.
        /// </summary>
        public string GetConnection(string databaseName) => Path.Combine(_folder, databaseName);

        public void Dispose()
        {
            // Deletes recursively. An IOException, such as one raised for a file still in use, is
            // swallowed so that cleanup can never fail a test.
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The platform's settings, holding only the stored profile.
    /// </summary>
    internal sealed class TestSettings : ISettingsBaseService
    {
        /// <summary>
        /// Built once; its DepartmentId is what the dep1/dep2 filters in the tests are matched
        /// against.
        /// </summary>
        private readonly Profile _profile;

        public TestSettings(string departmentId) => _profile = new Profile { DepartmentId = departmentId };

        /// <summary>
        /// The cast goes through object because T is unconstrained. Any key other than "Profile"
        /// returns the caller's default, so Get(5, "x") gives 5.
        /// </summary>
        public T Get<T>(T defaultValue = default, string key = "") => key == "Profile" ? (T)(object)_profile : defaultValue;

        /// <summary>
        /// Writes are dropped, so Get keeps returning the profile given to the constructor.
        /// </summary>
        public void Set<T>(T value, string key = "") { }
    }

    /// <summary>
    /// Data context, cache queries, sync merges and the offline queue on a real SQLite file.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// A fixed midnight: tests add hours to place callouts inside this day and AddDays(1) to
        /// place one outside it.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// Created per test, since xUnit makes a new instance for each test method; Dispose below
        /// removes its folder.
        /// </summary>
        private readonly TestDatabase _db = new TestDatabase();

        private IDataContextService Context => _db.Context;

        public void Dispose() => _db.Dispose();

        /// <summary>
        /// Only the settings carrying the department id are supplied; the other two constructor
        /// arguments are passed as null.
        /// </summary>
        private static ProfileService Profile(string departmentId) => new ProfileService(new TestSettings(departmentId), null, null);

        [Fact]
        public async Task DestroyDb_EmptiesTheTablesAndKeepsThemUsable()
        {
            // Seeds three different tables so the wipe is checked across repositories, not just
            // one.
            await Context.CalloutsRepository.InsertOrReplaceAsync(new CalloutEntity { Id = "c1" });
            await Context.AddressRepository.InsertOrReplaceAsync(new AddressEntity { Id = "a1" });
            await Context.OfflineRequestsRepository.InsertOrReplaceAsync(new OfflineRequestEntity { Id = "r1" });

            await Context.DestroyDbAsync();

            Assert.Empty(await Context.CalloutsRepository.GetAll());
            Assert.Empty(await Context.AddressRepository.GetAll());
            Assert.Empty(await Context.OfflineRequestsRepository.GetAll());
            // Inserting after the wipe shows the tables were emptied rather than dropped.
            await Context.CalloutsRepository.InsertOrReplaceAsync(new CalloutEntity { Id = "c2" });
            Assert.Single(await Context.CalloutsRepository.GetAll());
        }

        [Fact]
        public async Task CalloutList_TakesTheDayJoinsTheAddressCountsOrdersAndHidesFinished()
        {
            // Address a1 belongs to callout "today". Callout "noAddress" points at an id with no
            // address row.
            await Context.AddressRepository.InsertAllAsync(new[] { new AddressEntity { Id = "a1", Description = "Main st 1", Latitude = 50.4, Longitude = 30.5 } });
            // Four callouts cover the cases: open with an address, open with a missing address,
            // finished on the same day, and next day.
            await Context.CalloutsRepository.InsertAllAsync(new[]
            {
                new CalloutEntity { Id = "today", AddressId = "a1", SheduledDateTime = Day.AddHours(9), Status = CalloutStatusEnum.Scheduled },
                new CalloutEntity { Id = "noAddress", AddressId = "gone", SheduledDateTime = Day.AddHours(10) },
                new CalloutEntity { Id = "finished", SheduledDateTime = Day.AddHours(11), Status = CalloutStatusEnum.Finished },
                new CalloutEntity { Id = "tomorrow", SheduledDateTime = Day.AddDays(1).AddHours(9) }
            });
            // Two link rows for "today" are what make its PatientsCount equal 2.
            await Context.CalloutOrdersRepository.InsertAllAsync(new[]
            {
                new CalloutOrderEntity { Id = "l1", CalloutId = "today", OrderId = "o1" },
                new CalloutOrderEntity { Id = "l2", CalloutId = "today", OrderId = "o2" }
            });
            var cache = new CalloutCacheService(Context);

            // With withFinished false, "finished" is left out; "tomorrow" is left out by the day
            // filter in both calls.
            var open = await cache.GetCallouts(Day, withFinished: false);

            // The ids are sorted here so the check does not depend on the order the service
            // returns.
            Assert.Equal(new[] { "noAddress", "today" }, open.Select(x => x.Id).OrderBy(x => x));
            var today = open.Single(x => x.Id == "today");
            Assert.Equal(("Main st 1", 2, 50.4, 30.5, Day.AddHours(9)), (today.Address, today.PatientsCount, today.Lat, today.Lon, today.ScheduleDate.Value));
            // A callout whose address row is missing is still listed, with a null Address.
            Assert.Null(open.Single(x => x.Id == "noAddress").Address);
            Assert.Contains(await cache.GetCallouts(Day, withFinished: true), x => x.Id == "finished");
        }

        [Fact]
        public async Task CalloutByOrderId_FollowsTheLinkOrGivesNull()
        {
            await Context.CalloutsRepository.InsertAllAsync(new[] { new CalloutEntity { Id = "c1" } });
            await Context.CalloutOrdersRepository.InsertAllAsync(new[] { new CalloutOrderEntity { Id = "l1", CalloutId = "c1", OrderId = "o1" } });
            var cache = new CalloutCacheService(Context);

            // The lookup goes from order o1 through link l1 to callout c1; an order with no link
            // gives null.
            Assert.Equal("c1", (await cache.GetCalloutByOrderId("o1")).Id);
            Assert.Null(await cache.GetCalloutByOrderId("o2"));
        }

        [Fact]
        public async Task OrderViews_ListTheCalloutsOrdersWithTheirPatientEvenWhenItIsMissing()
        {
            // Order o3 is linked to callout c2, so it must not appear among c1's orders. Order o2
            // names a patient with no row.
            await Context.PatientRepository.InsertAllAsync(new[] { new PatientEntity { Id = "p1", LastName = "Shevchenko", Name = "Taras" } });
            await Context.OrdersRepository.InsertAllAsync(new[]
            {
                new OrderEntity { Id = "o1", PatientId = "p1", CreationDateTime = Day.Ticks },
                new OrderEntity { Id = "o2", PatientId = "gone" },
                new OrderEntity { Id = "o3", PatientId = "p1" }
            });
            await Context.CalloutOrdersRepository.InsertAllAsync(new[]
            {
                new CalloutOrderEntity { Id = "l1", CalloutId = "c1", OrderId = "o1" },
                new CalloutOrderEntity { Id = "l2", CalloutId = "c1", OrderId = "o2" },
                new CalloutOrderEntity { Id = "l3", CalloutId = "c2", OrderId = "o3" }
            });

            // Sorted by id here so views[0] is o1 and views[1] is o2.
            var views = (await new OrderCacheService(Context).GetOrderViews("c1")).OrderBy(x => x.Id).ToList();

            Assert.Equal(new[] { "o1", "o2" }, views.Select(x => x.Id));
            // The order's CreationDateTime is stored as ticks and comes back as a DateTime equal
            // to Day.
            Assert.Equal(("p1", "Shevchenko", "Taras", Day), (views[0].PatientId, views[0].PatientLastName, views[0].PatientName, views[0].CreationTime.Value));
            // The patient fields come from the joined patient row. An order whose patient is
            // missing is still listed, but its PatientId is null rather than "gone".
            Assert.Null(views[1].PatientId);
        }

        [Fact]
        public async Task DiscountsForOrder_AreActiveOnesOfTheDepartmentValidNowByName()
        {
            // Now is read once, and every window is set one or five days around it, so timing
            // during the test cannot move a discount across an edge.
            var now = DateTime.Now;
            // Names A–H run in a different order from insertion, so the result order shows sorting
            // by name. A missing DateStart or DateEnd is treated as unbounded on that side.
            await Context.DiscountsRepository.InsertAllAsync(new[]
            {
                new DiscountEntity { Id = "window", Name = "B", IsActive = true, DateStart = now.AddDays(-1), DateEnd = now.AddDays(1) },
                new DiscountEntity { Id = "open", Name = "A", IsActive = true },
                new DiscountEntity { Id = "noStart", Name = "C", IsActive = true, DateEnd = now.AddDays(1) },
                new DiscountEntity { Id = "noEnd", Name = "D", IsActive = true, DateStart = now.AddDays(-1) },
                new DiscountEntity { Id = "expired", Name = "E", IsActive = true, DateStart = now.AddDays(-5), DateEnd = now.AddDays(-1) },
                new DiscountEntity { Id = "future", Name = "F", IsActive = true, DateStart = now.AddDays(1) },
                new DiscountEntity { Id = "inactive", Name = "G", IsActive = false },
                new DiscountEntity { Id = "otherDepartment", Name = "H", IsActive = true }
            });
            // "window" is linked to dep1 twice (d0 and d1) but appears once in the result, so
            // duplicate links do not duplicate a discount.
            var links = new[] { "window", "window", "open", "noStart", "noEnd", "expired", "future", "inactive" }
                .Select((id, i) => new DiscountDepartmentEntity { Id = "d" + i, DiscountId = id, DepartmentId = "dep1" }).ToList();
            // The only link for "otherDepartment" is to dep2, which excludes it for a dep1
            // profile.
            links.Add(new DiscountDepartmentEntity { Id = "other", DiscountId = "otherDepartment", DepartmentId = "dep2" });
            await Context.DiscountDepartmentsRepository.InsertAllAsync(links);

            var discounts = await new DiscountCacheService(Context, Profile("dep1")).GetDiscountsForOrder();

            // Expired, future, inactive and other-department discounts are dropped. The remaining
            // four come back ordered by Name A, B, C, D.
            Assert.Equal(new[] { "open", "window", "noStart", "noEnd" }, discounts.Select(x => x.Id));
        }

        /// <summary>
        /// With price 199.99 and value 15, PercentInclude on a listed service pays 199.99 × 0.85 =
        /// 169.9915 and gets 29.9985 off. PercentExclude discounts only unlisted services.
        /// SumInclude makes 15 the amount to pay and the remaining 184.99 the discount.
        /// </summary>
        [Theory]
        [InlineData(DiscountTypeEnum.PercentInclude, "listed", 169.99, 30.00)]
        [InlineData(DiscountTypeEnum.PercentInclude, "other", 199.99, 0)]
        [InlineData(DiscountTypeEnum.PercentExclude, "listed", 199.99, 0)]
        [InlineData(DiscountTypeEnum.PercentExclude, "other", 169.99, 30.00)]
        [InlineData(DiscountTypeEnum.SumInclude, "listed", 15, 184.99)]
        public async Task DiscountCounter_AppliesTheDiscountTypeWhereTheDepartmentAllowsIt(DiscountTypeEnum type, string serviceId, double amount, double discountAmount)
        {
            // The dep1 row allows discounts for the service under test, so only the discount type
            // and the list decide the outcome.
            await Context.DepartmentServiceInfoRepository.InsertAllAsync(new[]
            {
                new DepartmentServiceInfoEntity { Id = "i1", DepartmentId = "dep1", ServiceId = serviceId, IsDiscountAllowedForDepartment = true }
            });
            var counter = new DiscountCounterService(new DepartmentServiceInfoCacheService(Context, Profile("dep1")));
            var discount = new OrderComplexDiscount(new OrderDiscountView { Type = type, Value = 15 }, new List<string> { "listed" });

            // The preset DiscountAmount of 5 shows that the result overwrites it: rows without a
            // discount expect 0, not 5.
            var service = await counter.CalculateOrderServiceDiscount(discount, new OrderServicePOCO { ServiceId = serviceId, Price = 199.99, IsDiscountAllowed = true, DiscountAmount = 5 });

            // Precision 2 compares after rounding to two decimals, so 169.9915 matches 169.99 and
            // 29.9985 matches 30.00.
            Assert.Equal(amount, service.Amount, 2);
            Assert.Equal(discountAmount, service.DiscountAmount, 2);
        }

        [Fact]
        public async Task DiscountCounter_GivesFullPriceWhereTheDepartmentOrServiceForbidsDiscounts()
        {
            // Three blocking cases: dep1 forbids "forbidden"; "otherDepartment" is allowed only
            // for dep2; dep1 allows "noDiscountService", but the service row itself forbids it
            // below.
            await Context.DepartmentServiceInfoRepository.InsertAllAsync(new[]
            {
                new DepartmentServiceInfoEntity { Id = "i1", DepartmentId = "dep1", ServiceId = "forbidden", IsDiscountAllowedForDepartment = false },
                new DepartmentServiceInfoEntity { Id = "i2", DepartmentId = "dep2", ServiceId = "otherDepartment", IsDiscountAllowedForDepartment = true },
                new DepartmentServiceInfoEntity { Id = "i3", DepartmentId = "dep1", ServiceId = "noDiscountService", IsDiscountAllowedForDepartment = true }
            });
            var counter = new DiscountCounterService(new DepartmentServiceInfoCacheService(Context, Profile("dep1")));
            var discount = new OrderComplexDiscount(new OrderDiscountView { Type = DiscountTypeEnum.PercentInclude, Value = 50 },
                new List<string> { "forbidden", "otherDepartment", "noDiscountService" });
            // IsDiscountAllowed is false only for noDiscountService, and every row starts with a
            // 50 discount already set.
            var services = new[] { "forbidden", "otherDepartment", "noDiscountService" }
                .Select(id => new OrderServicePOCO { ServiceId = id, Price = 100, IsDiscountAllowed = id != "noDiscountService", DiscountAmount = 50 }).ToList();

            var result = await counter.CalculateOrderServicesDiscount(discount, services);

            // Each service keeps its full price of 100 despite the 50% discount listing it. The
            // third row's preset discount is also reset to 0.
            Assert.All(result, x => Assert.Equal(100, x.Amount));
            Assert.Equal(0, result[2].DiscountAmount);
        }

        [Fact]
        public async Task ServiceSearch_FindsTheTextInCodeOrNameAndPagesTheMatchesWithTheirMaterials()
        {
            await Context.ServiceCategoriesRepository.InsertAllAsync(new[] { new ServiceCategoryEntity { Id = "lab", Type = 0 } });
            // "bl" appears, ignoring case, in s1's name, s2's name and s4's code, but nowhere in
            // s3.
            await Context.ServicesRepository.InsertAllAsync(new[] { ("s1", "B01", "Blood count"), ("s2", "G01", "Glucose, blood"), ("s3", "U01", "Urine"), ("s4", "BL2", "Lipids") }
                .Select(x => new ServiceEntity { Id = x.Item1, Code = x.Item2, Name = x.Item3, CategoryId = "lab" }));
            await Context.DepartmentServiceInfoRepository.InsertAllAsync(new[] { "s1", "s2", "s3", "s4" }.Select(id => new DepartmentServiceInfoEntity { Id = "i" + id, DepartmentId = "dep1", ServiceId = id }));
            // Only s2 has a material, so only its result carries a MaterialId.
            await Context.MaterialDepartmentServiceRepository.InsertAllAsync(new[] { new MaterialDepartmentServiceEntity { Id = "m", DepartmentId = "dep1", ServiceId = "s2", MaterialId = "tube" } });
            var cache = new DepartmentServiceInfoCacheService(Context, Profile("dep1"));

            // The expected s1, s4 then s2 comes from the service's own ordering, not from the ids.
            // The second call, with 2 as its last argument, returns the one match left after the
            // first two.
            Assert.Equal(new[] { "s1", "s4" }, (await cache.SearchAvailableServicesForDepartmentOrder("bl", 2, 0)).Select(x => x.Service.ServiceId));
            var next = Assert.Single(await cache.SearchAvailableServicesForDepartmentOrder("bl", 2, 2));
            Assert.Equal(("s2", "tube"), (next.Service.ServiceId, next.MaterialIds.Single()));
        }

        [Fact]
        public async Task PatientSync_UpdatesStoredRowsInPlaceInsertsNewOnesAndDeletesListedIds()
        {
            var sync = new PatientEntitySyncService(Context);
            await sync.InsertOrUpdate(new List<PatientEntity> { new PatientEntity { Id = "p1", Name = "Old" }, new PatientEntity { Id = "p2" } });
            // The local DBId of p1 is saved to check that the later update keeps the same row.
            var dbId = (await Context.PatientRepository.Get(x => x.Id == "p1")).DBId;

            // The second batch mixes a new id (p3) with an update to p1. The result lists p1
            // before p3 even though the batch gives p3 first.
            var result = await sync.InsertOrUpdate(new List<PatientEntity> { new PatientEntity { Id = "p3" }, new PatientEntity { Id = "p1", Name = "New", Updated = 5 } });

            Assert.Equal(new[] { "p1", "p3" }, result.Select(x => x.Id));
            var rows = await Context.PatientRepository.GetAll();
            Assert.Equal(3, rows.Count);
            var p1 = rows.Single(x => x.Id == "p1");
            // Same DBId with the new Name and Updated values means the row was updated in place,
            // not deleted and re-inserted.
            Assert.Equal((dbId, "New", 5L), (p1.DBId, p1.Name, p1.Updated));

            // An empty id list must delete nothing; p2 surviving both calls proves it.
            await sync.Delete(new List<string>());
            await sync.Delete(new List<string> { "p1", "p3" });
            Assert.Equal(new[] { "p2" }, (await Context.PatientRepository.GetAll()).Select(x => x.Id));
        }

        [Fact]
        public async Task EntitySync_MergesMoreRowsThanOneSqliteBatch()
        {
            var sync = new PatientEntitySyncService(Context);
            // A thousand rows stored first, then a batch of 1001 where every row but one is an
            // update.
            await sync.InsertOrUpdate(Enumerable.Range(0, 1000).Select(i => new PatientEntity { Id = "p" + i, Name = "old" }).ToList());

            var result = await sync.InsertOrUpdate(Enumerable.Range(0, 1001).Select(i => new PatientEntity { Id = "p" + i, Name = "new" }).ToList());

            Assert.Equal(1001, result.Count);
            var rows = await Context.PatientRepository.GetAll();
            Assert.Equal(1001, rows.Count);
            Assert.All(rows, x => Assert.Equal("new", x.Name));

            // More ids than this SQLite binds in one query (32766; 999 on older Android).
            var links = new CalloutServiceEntitySyncService(Context);
            // 32767 is one more than the larger bind limit, so any lookup by id must span more
            // than one query.
            await links.InsertOrUpdate(Enumerable.Range(0, 32767).Select(i => new CalloutServiceEntity { Id = "l" + i, CalloutId = "c1" }).ToList());
            Assert.Equal(32767, (await links.InsertOrUpdate(Enumerable.Range(0, 32767).Select(i => new CalloutServiceEntity { Id = "l" + i, CalloutId = "c2" }).ToList())).Count);
            // Every link row now has c2, so the updates reached the whole set across batches.
            Assert.All(await Context.CalloutServiceRepository.GetAll(), x => Assert.Equal("c2", x.CalloutId));
        }

        [Fact]
        public async Task CalloutSync_CopiesUpdatedUnlessMergedWithoutTimeWhereNewRowsStartAtZero()
        {
            var sync = new CalloutEntitySyncService(Context);
            await sync.InsertOrUpdate(new List<CalloutEntity> { new CalloutEntity { Id = "c1", Updated = 10 } });
            // A plain InsertOrUpdate copies Updated, so the stored c1 goes from 10 to 20.
            await sync.InsertOrUpdate(new List<CalloutEntity> { new CalloutEntity { Id = "c1", Updated = 20 } });

            // The merge without time takes Status from the incoming row but keeps the stored
            // Updated of 20 rather than 99. The new c2 starts at 0, not 99.
            await sync.InsertOrUpdateWithoutTime(new List<CalloutEntity>
            {
                new CalloutEntity { Id = "c1", Updated = 99, Status = CalloutStatusEnum.Finished },
                new CalloutEntity { Id = "c2", Updated = 99 }
            });

            var rows = (await Context.CalloutsRepository.GetAll()).OrderBy(x => x.Id).ToList();
            Assert.Equal(2, rows.Count);
            Assert.Equal((20L, CalloutStatusEnum.Finished), (rows[0].Updated, rows[0].Status));
            Assert.Equal(0L, rows[1].Updated);
        }

        [Fact]
        public async Task AddressSync_StoresAnAddressSharedByCalloutsOnce()
        {
            var sync = new AddressEntitySyncService(Context);

            // The batch holds a1 twice. The result has two rows and a1 keeps "first", so the first
            // occurrence of a duplicated id wins.
            var result = await sync.InsertOrUpdate(new List<AddressEntity>
            {
                new AddressEntity { Id = "a1", Description = "first" },
                new AddressEntity { Id = "a1", Description = "second" },
                new AddressEntity { Id = "a2" }
            });

            Assert.Equal(2, result.Count);
            var rows = await Context.AddressRepository.GetAll();
            Assert.Equal(new[] { "a1", "a2" }, rows.Select(x => x.Id).OrderBy(x => x));
            Assert.Equal("first", rows.Single(x => x.Id == "a1").Description);
        }

        /// <summary>
        /// Lower numbers go first. A patient is saved before orders, an order before it is linked
        /// or unlinked, and the callout is closed last but one. Two commands share priority 5.
        /// </summary>
        [Theory]
        [InlineData("save_partial_patient", 0)]
        [InlineData("save_order", 1)]
        [InlineData("update_order_barcode", 2)]
        [InlineData("add_order_to_callout", 3)]
        [InlineData("delete_order_from_callout", 4)]
        [InlineData("proceed_order", 5)]
        [InlineData("edit_callout_services", 5)]
        [InlineData("close_callout", 6)]
        [InlineData("get_updated_orders", 10)]
        public void OfflinePriority_PutsDependentCommandsAfterWhatTheyNeed(string command, int priority)
        {
            Assert.Equal(priority, OfflineCommandProirityFactory.GetOfflineCommandPriority(command));
        }

        [Fact]
        public async Task OfflineQueue_ReplaysByPriorityThenAgeAndReportsPendingChanges()
        {
            var hub = new NotificationHubService();
            SyncStatus? status = null;
            // The handler keeps the last status raised, so the check below sees the state after
            // the final add.
            hub.OnSyncChanged += (sender, value) => status = value;
            var queue = new OfflineCommandsOperationService(Context, hub);

            // The last ServerRequest argument becomes the command's Id, which GetOfflineCommands
            // returns and RemoveCommand matches.
            await queue.AddOfflineCommand(new ServerRequest("callouts", "1", "close_callout", new { id = "c1" }, "close"));
            await queue.AddOfflineCommand(new ServerRequest("orders", "1", "save_order", new { id = "o1" }, "order-a"));
            await queue.AddOfflineCommand(new ServerRequest("patients", "1", "save_partial_patient", new { id = "p1" }, "patient"));
            await queue.AddOfflineCommand(new ServerRequest("orders", "1", "save_order", new { id = "o2" }, "order-b"));

            // Queuing commands raises the sync status as Error, which marks unsent changes.
            Assert.Equal(SyncStatus.Error, status);
            // Priorities 0, 1, 1 and 6 put the patient first and the close last. The two
            // save_order commands, equal in priority, keep the order they were added in.
            Assert.Equal(new[] { "patient", "order-a", "order-b", "close" }, (await queue.GetOfflineCommands()).Select(x => x.Id));

            // Removing one command leaves the order of the rest unchanged.
            await queue.RemoveCommand("order-a");
            Assert.Equal(new[] { "patient", "order-b", "close" }, (await queue.GetOfflineCommands()).Select(x => x.Id));
        }
    }
}
