/*
 * Computes the Monday that opens and the Sunday that closes a Monday-first calendar page for the
 * month of a given date, using a private Monday-based weekday index.
 */
using System;

namespace ValnoRo.Core.Unit.Calendar.Extensions
{
    public static class CalendarExtensions
    {
        /// <summary>
        /// Получить первый день на странице календаря относительно выбранной даты
        /// </summary>
        public static DateTime GetPageFirstDay(this DateTime selectedDate)
        {
            var firstDate = new DateTime(selectedDate.Year, selectedDate.Month, 1);
            var firstDayOfWeekDefaultMonday = firstDate.GetDayOfWeek();
            // diff is the distance from the 1st to the next Monday, so diff-7 lands on the Monday
            // before it, a full week earlier when the 1st is a Monday. Example: 1 March 2024 is a
            // Friday, index 4, diff 3, page starts 26 February.
            int diff = Math.Abs((7-firstDayOfWeekDefaultMonday) % 7);
        
            return firstDate.AddDays(diff-7);
        }

        /// <summary>
        /// Получить последний день на странице календаря относительно выбранной даты
        /// </summary>
        public static DateTime GetPageLastDay(this DateTime selectedDate)
        {
            var firstDate = new DateTime(selectedDate.Year, selectedDate.Month, 1);
            var lastDate = firstDate.AddMonths(1).AddDays(-1);
            var lastDateDayOfWeek = lastDate.GetDayOfWeek();
        
            // (7 - index) % 7 reaches the next Monday, 6 more that week's Sunday; if the month
            // span plus this reaches 41, a week is dropped. Example: 30 September 2025, a Tuesday,
            // gives 29 + 12 = 41, so diff becomes 5 and the page ends 5 October.
            var diff = (7 - lastDateDayOfWeek) % 7+6;

            if ((lastDate - firstDate).Days + diff >= 7 * 6 - 1)
                diff = diff % 7;
         
            return lastDate.AddDays(diff);
        }
        
        /// <summary>
        /// Gives 0 for Monday through 6 for Sunday by default; negative differences wrap, so Sunday
        /// (0) minus Monday (1) becomes 6.
        /// </summary>
        private static int GetDayOfWeek(this DateTime dateTime, DayOfWeek dayOfWeek = DayOfWeek.Monday)
        {
            var diff = 0;

            diff = (int)dateTime.DayOfWeek - (int)dayOfWeek;

            diff = diff < 0 ? 7 + diff : diff;
            
            return diff;
        }
    }
}
