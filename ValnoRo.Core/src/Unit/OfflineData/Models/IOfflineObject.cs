/*
 * Marks an object that carries a settable string Id.
 */
namespace ValnoRo.Core.Unit.OfflineData.Models
{
    public interface IOfflineObject
    {
        string Id { get; set; }
    }
}
