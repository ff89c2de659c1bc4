/*
 * List item for one callout, built from a CalloutView row. Init copies the row's fields and only
 * then builds TimeString, because the label depends on the status and both times. NeedUpdate and
 * Equals compare an item with a row: Equals by id, NeedUpdate by four changeable fields.
 */
using System;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Callouts.DbViews;
using ValnoRo.Core.Unit.Callouts.Enums;

namespace ValnoRo.Core.Unit.Callouts.Models
{
    public class CalloutPOCO : RangedCollectionPOCO<CalloutView>
    {
        public override string Id { get; set; }

        public string TimeString { get; set; }

        public string Address { get; set; }

        public DateTime? ScheduleDate { get; set; }

        public DateTime? ExecutionDateTime { get; set; }

        public int PatientsCount { get; set; }

        public double? Lon { get; set; }

        public double? Lat { get; set; }

        public CalloutStatusEnum CalloutStatus { get; set; }

        public override void Init(CalloutView callout)
        {
            Id = callout.Id;
            Address = callout.Address;
            ScheduleDate = callout.ScheduleDate;
            PatientsCount = callout.PatientsCount;
            Lon = callout.Lon;
            Lat = callout.Lat;
            CalloutStatus = callout.CalloutStatus;
            ExecutionDateTime = callout.ExecutionDateTime;

            InitTime();
        }

        /// <summary>
        /// Only the patient count, the two times and the status are compared, so a change in the
        /// address or coordinates alone returns false.
        /// </summary>
        public override bool NeedUpdate(CalloutView callout)
        {
            return callout.PatientsCount != PatientsCount ||
                   callout.ScheduleDate != ScheduleDate ||
                   callout.ExecutionDateTime != ExecutionDateTime ||
                   callout.CalloutStatus != CalloutStatus;
        }

        public override bool Equals(CalloutView callout)
        {
            return callout.Id == Id;
        }

        /// <summary>
        /// A finished callout gets the localized finished label and its execution time in 24-hour
        /// form; any other callout gets the scheduled label and its schedule time. For example,
        /// 14:05 gives "&lt;label&gt; 14:05", and a null time leaves the label followed by a
        /// trailing space.
        /// </summary>
        private void InitTime()
        {
            if (CalloutStatus == CalloutStatusEnum.Finished)
            {
                TimeString = $"{Translator.GetText("FinishedOnString")} {ExecutionDateTime:HH:mm}";
            }
            else
            {
                TimeString = $"{Translator.GetText("ScheduledForString")} {ScheduleDate:HH:mm}";
            }
        }
    }
}
