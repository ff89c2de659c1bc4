namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    /// <summary>
    /// Cache access for the services of a callout. Nothing reads through it yet.
    /// </summary>
    public interface ICalloutServiceCacheService
    {
    }
}
