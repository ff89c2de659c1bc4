/*
 * Runs a LiqPay checkout for a card payment and exposes the result as a Task. PayForCard builds
 * the request parameters, launches checkout over the current top activity with this object as the
 * callback, and returns a TaskCompletionSource task. The callbacks complete that task. Only one
 * payment is tracked at a time.
 */
using System;
using Android.App;
using System.Collections.Generic;
using Plugin.CurrentActivity;
using System.Threading.Tasks;
using ValnoRo.Core.PlatformAbstractions;
using UA.Privatbank.Paylibliqpay;
using Newtonsoft.Json;
using MvvmCross;
using MvvmCross.Platforms.Android;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Resources;

namespace ValnoRo.Droid.Services
{
    public class DroidLiqPayService: Java.Lang.Object, ILiqPayService, ILiqPayCallBack
    {
        const int MonthCost = 30;
        const int YearCost = 300;

        const string LiqPayPublicKey = "<LIQPAY_PUBLIC_KEY>";
        const string LiqPayPrivateKey = "<LIQPAY_PRIVATE_KEY>";
        
        /// <summary>
        /// Each PayForCard call replaces this source, so callbacks from an earlier checkout
        /// complete the newest task instead.
        /// </summary>
        private TaskCompletionSource<TryResult<string>> _payTask;

        public Task<TryResult<string>> PayForCard(Core.Common.Enums.PayPeriod period)
        {
            _payTask = new TaskCompletionSource<TryResult<string>>();

            var paramMap = new Dictionary<string, string>()
                    {
                        {"version", "3"},
                        {"public_key", LiqPayPublicKey},
                        {"action", "pay"},
                        {"amount", (period == Core.Common.Enums.PayPeriod.Month? MonthCost : YearCost).ToString()},
                        {"currency", "UAH"},
                        {"description", "Картка TownPass"},
                        {"order_id", Guid.NewGuid().ToString()},
                        {"language", Translator.GetLanguage() }
                    };

            LiqPay.Checkout(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity, paramMap, LiqPayPrivateKey, this);

            return _payTask.Task;
        }

        public void OnResponceError(ErrorCode error)
        {
            // TrySetResult does not throw if the task already has a result.
            _payTask?.TrySetResult(TryResult.Unsucceed<string>());
        }

        public void OnResponseSuccess(string response)
        {
            var responseResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);

            // A missing status leaves null, which fails the comparison below and produces an
            // unsuccessful result.
            responseResult.TryGetValue("status", out var status);

            if (status !="success")
            {
                _payTask?.TrySetResult(TryResult.Create(false, status));
            }
            else
            {
                _payTask?.TrySetResult(TryResult.Create(true, status));
            }
        }
    }
}
