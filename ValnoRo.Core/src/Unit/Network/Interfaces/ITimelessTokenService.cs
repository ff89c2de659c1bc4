/*
 * Exposes a single settable string token property.
 */
namespace ValnoRo.Core.Unit.Network.Interfaces
{
    public interface ITimelessTokenService
    {
        string TimelessToken { get; set; }
    }
}
