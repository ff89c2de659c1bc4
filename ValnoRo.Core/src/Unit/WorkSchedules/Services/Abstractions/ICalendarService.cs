namespace ValnoRo.Core.Unit.WorkSchedules.Services.Abstractions
{
    /// <summary>
    /// Calendar service contract; it has no members yet.
    /// </summary>
    public interface ICalendarService
    {
    }
}
