using System;

namespace ValnoRo.Core.Common.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// True when both fall on the same calendar day; the time of day is ignored.
        /// </summary>
        public static bool DayPrecisionEquals(this DateTime date, DateTime other)
        {
            return date.Date == other.Date;
        }

        /// <summary>
        /// A missing date is never on the same day.
        /// </summary>
        public static bool DayPrecisionEquals(this DateTime? date, DateTime other)
        {
            return date.HasValue && date.Value.DayPrecisionEquals(other);
        }

        /// <summary>
        /// A birthday must be set, not in the future and less than 150 years ago.
        /// </summary>
        public static bool IsValidBirthday(this DateTime? birthday)
        {
            if (!birthday.HasValue)
            {
                return false;
            }

            var date = birthday.Value.Date;

            return date <= DateTime.Today && date > DateTime.Today.AddYears(-150);
        }
    }
}
