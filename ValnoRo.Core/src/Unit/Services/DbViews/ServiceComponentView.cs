/*
 * Groups a service id with the ids of its components.
 */
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Services.DbViews
{
    public class ServiceComponentView
    {
        public string ServiceId { get; set; }

        public List<string> ComponentIds { get; set; }
    }
}
