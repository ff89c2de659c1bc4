using System.Text.RegularExpressions;

namespace ValnoRo.Core.Common.Extensions
{
    public static class StringExtensions
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>
        /// Checks the shape name@domain.zone, with no spaces and a single '@'.
        /// </summary>
        public static bool IsValidEmail(this string email)
        {
            return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email);
        }

        /// <summary>
        /// Upper-cases the first letter and keeps the rest, e.g. "ivanova" gives "Ivanova". An
        /// empty string stays empty.
        /// </summary>
        public static string GetFirstUpperCase(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return char.ToUpper(value[0]) + value.Substring(1);
        }
    }
}
