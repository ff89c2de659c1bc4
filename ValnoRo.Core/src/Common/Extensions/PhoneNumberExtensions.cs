using System.Linq;

namespace ValnoRo.Core.Common.Extensions
{
    public static class PhoneNumberExtensions
    {
        /// <summary>
        /// The country code a stored phone number starts with, as on the sign-in screen.
        /// </summary>
        private const string PhoneCode = "+1";

        /// <summary>
        /// Drops the leading country code, e.g. "+15551234567" gives "5551234567". A number without
        /// the code, or null, is returned as is.
        /// </summary>
        public static string PhoneNumberWithoutCode(this string phone)
        {
            if (string.IsNullOrEmpty(phone) || !phone.StartsWith(PhoneCode))
            {
                return phone;
            }

            return phone.Substring(PhoneCode.Length);
        }

        /// <summary>
        /// Keeps the digits and puts the country code in front, e.g. "(555) 123-4567" gives
        /// "+15551234567". An empty or missing number stays as it is.
        /// </summary>
        public static string RawPhoneNumberWithCode(this string phone)
        {
            if (string.IsNullOrWhiteSpace(phone))
            {
                return phone;
            }

            var digits = new string(phone.PhoneNumberWithoutCode().Where(char.IsDigit).ToArray());

            return PhoneCode + digits;
        }
    }
}
