/*
 * Defines the work-schedule API commands as fixed static instances, each pairing an integer value
 * with a name string through the TypesafeEnum base constructor.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.WorkSchedules.API
{
    class WorkScheduleApiCommand : TypesafeEnum
    {
        public WorkScheduleApiCommand(int value, string name) : base(value, name) { }

        public static readonly WorkScheduleApiCommand GetWorkSchedules = new WorkScheduleApiCommand(0, "get_work_schedules");
        public static readonly WorkScheduleApiCommand SaveWorkSchedules = new WorkScheduleApiCommand(1, "save_work_schedules");
    }
}
