using MvvmCross.Plugin.Messenger;
using ValnoRo.Core.Unit.WorkSchedules.Models;

namespace ValnoRo.Core.Common.Models.Messages
{
    /// <summary>
    /// Asks the working days screen to remove a work interval.
    /// </summary>
    public class RemoveScheduleMessage : MvxMessage
    {
        public WorkSchedulePOCO WorkSchedule;

        public RemoveScheduleMessage(object sender, WorkSchedulePOCO workSchedule) : base(sender)
        {
            this.WorkSchedule = workSchedule;
        }
    }
}
