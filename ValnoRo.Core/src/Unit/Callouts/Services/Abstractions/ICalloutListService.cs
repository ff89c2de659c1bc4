/*
 * Exposes a get-only CalloutList property of type CalloutListPOCO.
 */
using ValnoRo.Core.Unit.Callouts.Models;

namespace ValnoRo.Core.Unit.Callouts.Services.Abstractions
{
    public interface ICalloutListService
    {
        CalloutListPOCO CalloutList { get; }
    }
}
