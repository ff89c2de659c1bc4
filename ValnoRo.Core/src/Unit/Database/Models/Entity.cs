/*
 * Base class that gives stored entities a nullable, indexed, auto-increment integer primary key,
 * which is left out of JSON serialisation.
 */
using Newtonsoft.Json;
using SQLite;

namespace ValnoRo.Core.Unit.Database.Models
{
    public class Entity
    {
        [Indexed]
        [PrimaryKey, AutoIncrement, JsonIgnore]
        public int? DBId { get; set; }
    }
}
