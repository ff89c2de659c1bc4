/*
 * Gives view models a phone number field that starts at the country code and accepts edits one
 * character at a time. It also exposes the number reduced to its digits behind a plus sign. For
 * each edit, the PhoneNumber setter either stores the text or only re-raises change notification,
 * which makes the bound view fall back to the stored text.
 */
using System.Linq;
namespace ValnoRo.Core.ViewModels.Abstract
{
    public class BasePhoneNumberViewModel : BaseViewModel
    {
        public string RawPhoneNumber {
            get {
                // Drops every non-digit, so "+1 (555) 123-4567" becomes "+15551234567", 12
                // characters, which PhoneIsValid accepts.
                var numbers = new string(PhoneNumber.ToCharArray().Where(char.IsDigit).ToArray());
                return $"+{numbers}";
            }
        }

        public bool PhoneIsValid
            => RawPhoneNumber.Length == _phoneNumberLength;

        public string PhoneCode = "+1";
        private string _prevPhoneNumber;
        public string PrevPhoneNumber {
            get => _prevPhoneNumber;
            set {
                _prevPhoneNumber = value;
                // Writes the backing field directly and skips the setter's edit checks, then tells
                // the view to re-read.
                _phoneNumber = value;
                RaisePropertyChanged(nameof(PhoneNumber));
            }
        }

        private string _phoneNumber;

        private int _phoneNumberLength = 12;
        public string PhoneNumber {
            get {
                if (string.IsNullOrEmpty(_phoneNumber))
                    _phoneNumber = PhoneCode;
                return _phoneNumber;
            }
            set {
                if (value.Length == _phoneNumberLength)
                {
                    SetProperty(ref _phoneNumber, value);
                    return;
                }
                // Rejects text that grew by more than one character, or that ends in a non-digit
                // without having shrunk; notifying without storing restores the old text in the
                // view.
                if (value.Length - _phoneNumber.Length > 1 || (value.Length > 0 && !char.IsDigit(value[value.Length - 1]) && value.Length >= _phoneNumber.Length))
                {
                    RaisePropertyChanged(nameof(PhoneNumber));
                    return;
                }
                // Deleting into the code, e.g. down to "+", resets the text to the "+1" code.
                if (value.Length <= PhoneCode.Length)
                {
                    _phoneNumber = PhoneCode;
                    RaisePropertyChanged(nameof(PhoneNumber));
                    return;
                }
                if (value.Length > _phoneNumberLength)
                {
                    RaisePropertyChanged(nameof(PhoneNumber));
                    return;
                }
                SetProperty(ref _phoneNumber, value);
            }
        }
    }
}
