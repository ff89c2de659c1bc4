/*
 * SQLite row in the ServiceComponent table linking one service to one component id. Its Id is a
 * fresh GUID from ServiceComponentMapper.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Services.Entities
{
    [Table("ServiceComponent")]
    public class ServiceComponentEntity : Entity
    {
        public string Id { get; set; }

        public string ServiceId { get; set; }

        public string ComponentId { get; set; }
    }
}
