/*
 * Takes payment for a callout. Prepare reads the callout id, amount and payment type from a
 * serialized parameter. For cash, each edit of UserMoney recomputes OddMoney as entered money
 * minus the price. PayCommand refuses cash that falls short; otherwise it asks the callout service
 * to close the callout with the chosen type and leaves the screen only on success. Prepare must
 * run before money is entered, since OrderPrice is 0 until then and the change would be worked out
 * against nothing.
 */
using ValnoRo.Core.ViewModels.Abstract;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using welbeTra.Core.Units.Payments.Models;
using MvvmCross.Commands;
using System;
using System.Globalization;
using System.Linq;
using ValnoRo.Core.Common.Models.ViewModelParameters;

namespace ValnoRo.Core.ViewModels.Payment
{
    public class PaymentViewModel : BaseViewModel
    {
        /// <summary>
        /// Closes the callout on the server side with the chosen payment type; this view model's
        /// only injected dependency.
        /// </summary>
        private readonly ICalloutOperationService _calloutOperationService;

        /// <summary>
        /// Both stay unset when Prepare gets no usable parameter, so CloseCallout would then
        /// receive a null id and the default type.
        /// </summary>
        private string _calloutId;
        private PaymentType _type;

        public override string Title => GetText("PayTitle");

        private MvxAsyncCommand _payCommand;
        /// <summary>
        /// Built on first read and cached, so every binding shares one command instance.
        /// </summary>
        public IMvxAsyncCommand PayCommand => _payCommand ??
                                                (_payCommand = new MvxAsyncCommand(async () =>
                                                {
                                                    // Change below zero means the entered money does not
                                                    // cover the price, e.g. 80 paid on 100 gives -20. Only
                                                    // cash is entered; other types take no money here.
                                                    if (IsCashTypePayment && OddMoney < 0d)
                                                    {
                                                        await AsyncAlertFromResources("NotEnoughMoney");

                                                        return;
                                                    }

                                                    // The close runs inside the busy wrapper, and any
                                                    // early return inside it keeps this screen open.
                                                    await ServerCommandWrapperService.ServerCommandWrapperWithBusy(async () =>
                                                    {
                                                        // Set only once the visit is closed; a refused close
                                                        // is shown and the screen stays.
                                                        var result = await _calloutOperationService.CloseCallout(_calloutId, _type);
                                                        if (!result.OperationSucceeded)
                                                        {
                                                            // The result's Result string is used as the resource
                                                            // key for the alert text.
                                                            await AsyncAlertFromResources(result.Result);
                                                            return;
                                                        }

                                                        ClosedWithResult = true;

                                                        await NavigationService.Close(this);
                                                    });
                                                }));

        /// <summary>
        /// Starts false and turns true only after CloseCallout succeeds; leaving the screen any
        /// other way keeps it false.
        /// </summary>
        public bool ClosedWithResult { set; get; }

        public PaymentViewModel(ICalloutOperationService calloutOperationService)
        {
            _calloutOperationService = calloutOperationService;
            ClosedWithResult = false;
        }

        public override void Prepare(ViewModelParameter parameter)
        {
            // A null parameter, or one that does not deserialize, leaves price 0, type default and
            // IsCashTypePayment false.
            var viewModelParameterObj = parameter?.Deserialize<PaymentViewModelParameter>();

            if (viewModelParameterObj == null)
                return;

            OrderPrice = viewModelParameterObj.Amount;

            // Starts as the full price owed, negative, so paying cash without entering an amount
            // is refused.
            OddMoney = -viewModelParameterObj.Amount;

            _type = viewModelParameterObj.Type;
            _calloutId = viewModelParameterObj.CalloutId;

            // Only cash enables the entered-money field and the not-enough-money check in
            // PayCommand.
            IsCashTypePayment = _type == PaymentType.Cash;
        }

        private string _userMoney;
        public string UserMoney
        {
            get => _userMoney;
            set
            {
                // A comma becomes a dot so "12,5" parses as 12.5 under the invariant culture,
                // where a dot is the decimal mark.
                value = value.Replace(',', '.');

                // The normalized text is what gets stored, so a bound field shows the dot form.
                SetProperty(ref _userMoney, value);

                // Unparsable text, such as an empty field, resets the change to the full price
                // owed, so PayCommand keeps refusing cash.
                if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var money))
                {
                    OddMoney = -OrderPrice;

                    return;
                }

                // Example: price 100 and input "120,55" give 120.55 − 100 = 20.55. Rounding to two
                // places drops binary noise such as 20.549999.
                OddMoney = Math.Round(money - OrderPrice, 2);
            }
        }

        private bool _isCashTypePayment;
        public bool IsCashTypePayment
        {
            get => _isCashTypePayment;
            set => SetProperty(ref _isCashTypePayment, value);
        }

        private double _orderPrice;
        public double OrderPrice
        {
            get => _orderPrice;
            set => SetProperty(ref _orderPrice, value);
        }

        private double _oddMoney;
        /// <summary>
        /// Money to hand back; a negative value is the amount still owed.
        /// </summary>
        public double OddMoney
        {
            get => _oddMoney;
            set => SetProperty(ref _oddMoney, value);
        }
    }
}
