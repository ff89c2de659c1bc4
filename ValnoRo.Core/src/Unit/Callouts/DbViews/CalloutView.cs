/*
 * Flat row of callout fields that CalloutPOCO.Init copies into a list item and that
 * CalloutPOCO.NeedUpdate compares against.
 */
using System;
using ValnoRo.Core.Unit.Callouts.Enums;

namespace ValnoRo.Core.Unit.Callouts.DbViews
{
    public class CalloutView
    {
            public string Id { get; set; }

            public string Address { get; set; }

            public DateTime? ScheduleDate { get; set; }

            public DateTime? ExecutionDateTime { get; set; }

            public int PatientsCount { get; set; }

            public double? Lon { get; set; }

            public double? Lat { get; set; }

            public CalloutStatusEnum CalloutStatus { get; set; }
    }
}
