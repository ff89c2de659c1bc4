/*
 * Enumerates callout statuses in order from New as 0 through Finished as 3.
 */
namespace ValnoRo.Core.Unit.Callouts.Enums
{
    public enum CalloutStatusEnum
    {
        New = 0,
        Scheduled = 1,
        PartialyFinished = 2,
        Finished = 3
    }
}
