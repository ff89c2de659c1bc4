using System;

namespace ValnoRo.Core.Helpers
{
    public static class DateConvertor
    {
        /// <summary>
        /// The current UTC time in ticks, the form in which the database stores and compares date
        /// columns.
        /// </summary>
        public static long GetCurrentTimeInUtc => DateTime.UtcNow.Ticks;
    }
}
