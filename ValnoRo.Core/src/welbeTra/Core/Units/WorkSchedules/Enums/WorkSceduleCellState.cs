/*
 * Schedule cell states: empty, busy, or saved or proceeded, each of the last two as start, middle,
 * end or full.
 */
namespace welbeTra.Core.Units.WorkSchedules.Enums
{
    public enum WorkSceduleCellState
    {
        Empty,
        Busy,
        StartSaved,
        MiddleSaved,
        EndSaved,
        FullSaved,
        StartProceeded,
        MiddleProceeded,
        EndProceeded,
        FullProceeded
    }
}
