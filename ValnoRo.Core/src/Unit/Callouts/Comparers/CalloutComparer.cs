using System.Collections.Generic;
using ValnoRo.Core.Unit.Callouts.Models;

namespace ValnoRo.Core.Unit.Callouts.Comparers
{
    /// <summary>
    /// Orders visits by scheduled time, earliest first.
    /// </summary>
    public class CalloutComparer : IComparer<CalloutPOCO>
    {
        public static IComparer<CalloutPOCO> Instance { get; } = new CalloutComparer();

        private CalloutComparer()
        { }

        public int Compare(CalloutPOCO x, CalloutPOCO y)
        {
            // A visit without a date sorts first; two visits without a date compare equal.
            if (x?.ScheduleDate == null)
                return y?.ScheduleDate == null ? 0 : -1;
            if (y?.ScheduleDate == null)
                return 1;
            return x.ScheduleDate.Value.CompareTo(y.ScheduleDate.Value);
        }
    }
}
