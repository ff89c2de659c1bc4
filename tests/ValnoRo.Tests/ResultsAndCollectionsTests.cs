/*
 * Exercises the result factories that services return and the RangedCollection that keeps order
 * and callout rows sorted. The factory tests pin the default values each failed or successful
 * result carries, such as a null or zero Result and an empty ErrorKey. The collection tests feed
 * OrderView rows built from hour offsets into a collection sorted by a comparer. They then check
 * the sort order, merging new data through HandleRange and removing rows by id. Each test builds
 * its own collection, so no state passes between tests.
 */
using System;
using System.Linq;
using System.Net;
using ValnoRo.Core.Common.Collections;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Common.Network.Rest.Enums;
using ValnoRo.Core.Unit.Callouts.Comparers;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Orders.Comparers;
using ValnoRo.Core.Unit.Orders.DbViews;
using ValnoRo.Core.Unit.Orders.Models;
using Xunit;

// The REST tests share SettingUriData.BaseUri, a static setting.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValnoRo.Tests
{
    /// <summary>
    /// The result factories the services answer with.
    /// </summary>
    public class ResultFactoryTests
    {
        [Fact]
        public void Unsucceed_CarriesNoResult()
        {
            // A bare Try reports success, unlike the Unsucceed factories below.
            Assert.True(new Try().OperationSucceeded);
            var plain = TryResult.Unsucceed<int>();
            // A failed int result holds default(int), so Result reads 0.
            Assert.Equal((false, 0), (plain.OperationSucceeded, plain.Result));
            var http = TryHttpResult.Unsucceed<string>("boom", HttpStatusCode.BadGateway);
            // The HTTP failure keeps its message and status code but has no result.
            Assert.Equal((false, null, "boom", HttpStatusCode.BadGateway), (http.OperationSucceeded, http.Result, http.Message, http.StatusCode));
        }

        [Fact]
        public void ApiResults_DefaultTheErrorKeyToEmptyButTheDetailMessageToNull()
        {
            Assert.Equal("", TryApiResult.Unsucceed<string>().ErrorKey);
            Assert.Null(TryDetailResult.Unsucceed<string>().Message);
        }

        [Fact]
        public void OfflineResults_KeepTheirApiResultWithAnEmptyErrorKey()
        {
            var success = TryOfflineApiResult.Success("data");
            Assert.Equal((true, "data", ApiResult.Success, ""), (success.OperationSucceeded, success.Result, success.ApiResult, success.ErrorKey));

            var queued = TryOfflineApiResult.Unsucceed<string>(ApiResult.Exception);
            Assert.Equal((false, null, ApiResult.Exception, ""), (queued.OperationSucceeded, queued.Result, queued.ApiResult, queued.ErrorKey));

            // Create keeps the succeeded flag and the ApiResult exactly as given, even when they
            // disagree, as true does with ServerError here.
            var rejected = TryOfflineApiResult.Create(true, "status", ApiResult.ServerError);
            Assert.Equal((true, ApiResult.ServerError, ""), (rejected.OperationSucceeded, rejected.ApiResult, rejected.ErrorKey));
        }
    }

    /// <summary>
    /// RangedCollection with the orders' rows and comparer (by creation time, no time first), and
    /// with the callouts' comparer (by scheduled time, no date first).
    /// </summary>
    public class RangedCollectionTests
    {
        /// <summary>
        /// A fixed day turns hour offsets into comparable times, so hour 8 becomes 08:00 that day.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// A null hour leaves CreationTime null, and the comparer sorts that case first.
        /// </summary>
        private static OrderView View(string id, int? hour, OrderStatus status = OrderStatus.NewOrder) =>
            new OrderView { Id = id, CreationTime = hour.HasValue ? Day.AddHours(hour.Value) : (DateTime?)null, Status = status };

        private static RangedCollection<OrderPOCO, OrderView> Collection(params OrderView[] views) =>
            new RangedCollection<OrderPOCO, OrderView>(views, OrdersComparer.Instance);

        [Fact]
        public void Build_SortsByComparerAndPutsEqualKeysAfterEarlierOnes()
        {
            var list = Collection(View("late", 12), View("early", 8), View("none", null), View("late2", 12), View("none2", null));

            // The two null times come first, then 08:00, then the two 12:00 rows; equal keys keep
            // their input order, so "late" stays before "late2".
            Assert.Equal(new[] { "none", "none2", "early", "late", "late2" }, list.Select(x => x.Id));

            // Every callout here is undated, so all keys are equal and the input order is kept.
            var callouts = new RangedCollection<CalloutPOCO, CalloutView>(new[] { new CalloutView { Id = "undated" }, new CalloutView { Id = "undated2" } }, CalloutComparer.Instance);
            Assert.Equal(new[] { "undated", "undated2" }, callouts.Select(x => x.Id));
        }

        [Fact]
        public void HandleRange_AddsNewIdsAndRebuildsOnlyRowsThatNeedUpdate()
        {
            var list = Collection(View("a", 8), View("b", 9));
            // The reference is kept to prove later that this row object was not replaced.
            var untouched = list.Single(x => x.Id == "b");

            list.HandleRange(new[]
            {
                View("a", 13, OrderStatus.CompletedOrder),   // status changed: rebuilt and moved to its new place
                View("b", 7),                           // only the time changed: NeedUpdate is false, row stays
                View("c", 10)
            });

            // Row b keeps its old 09:00 time because it was not rebuilt, so the order is 09:00 b,
            // 10:00 c, 13:00 a.
            Assert.Equal(new[] { "b", "c", "a" }, list.Select(x => x.Id));
            // The same instance means b's row survived the merge; it is first only because a moved
            // behind it.
            Assert.Same(untouched, list[0]);
            Assert.Equal(OrderStatus.CompletedOrder, list[2].Status);
        }

        [Fact]
        public void Remove_DropsListedIdsAndIgnoresUnknownOnes()
        {
            var list = Collection(View("a", 8), View("b", 9), View("c", 10));

            // The unknown id "zzz" is skipped without error.
            list.Remove(new[] { "c", "zzz", "a" });
            // A null id list removes nothing and does not throw.
            list.Remove((string[])null);

            Assert.Equal(new[] { "b" }, list.Select(x => x.Id));
        }
    }
}
