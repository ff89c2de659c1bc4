/*
 * Lets the user choose how a callout is paid. Prepare stores the callout id and amount, and
 * PeymentCommand opens PaymentViewModel with those two values plus the chosen PaymentType.
 */
using ValnoRo.Core.Common.Models.ViewModelParameters;
using ValnoRo.Core.ViewModels.Abstract;
using welbeTra.Core.Units.Payments.Models;
using MvvmCross.Commands;
using System;

namespace ValnoRo.Core.ViewModels.Payment
{
    public class PaymentsMethodViewModel : BaseViewModel
    {
        private double? _amount;
        private string _calloutId;

        public override string Title => GetText("PeymentTitle");

        public override void Prepare(ViewModelParameter parameter)
        {
            var viewModelParameterObj = parameter?.Deserialize<PaymentMethodViewModelParameter>();

            if (viewModelParameterObj == null)
                return;

            _calloutId = viewModelParameterObj.CalloutId;
            _amount = viewModelParameterObj.Amount;
        }

        private MvxAsyncCommand<PaymentType> _peymentCommand;
        public IMvxAsyncCommand<PaymentType> PeymentCommand =>
            _peymentCommand ?? (_peymentCommand = new MvxAsyncCommand<PaymentType>(async item =>
            {
                // When Prepare got no amount or no parameter, picking a type does nothing.
                if (!_amount.HasValue)
                    return;

                await NavigationService.Navigate<PaymentViewModel, ViewModelParameter>(new ViewModelParameter(new PaymentViewModelParameter(_calloutId, _amount.Value, item)));
            }));
    }
}
