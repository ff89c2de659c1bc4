namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for the callout list filter.
    /// </summary>
    public interface IFilterService
    {
        bool ShowFinishedCallouts { get; }

        void SetShowFinishedCallouts(bool value);
    }
}
