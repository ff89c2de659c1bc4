/*
 * Pairs a department order service row with the ids of the materials linked to it.
 */
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Services.DbViews
{
    public class DepartmentOrderServiceMaterialView
    {
        public DepartmentOrderServiceView Service { get; set; }

        public List<string> MaterialIds { get; set; }
    }
}
