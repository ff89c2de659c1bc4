/*
 * A query row that carries only a department id.
 */
namespace ValnoRo.Core.Unit.Services.DbViews
{
    public class ServiceDepartmentIdView
    {
        public string DepartmentId { get; set; }
    }
}
