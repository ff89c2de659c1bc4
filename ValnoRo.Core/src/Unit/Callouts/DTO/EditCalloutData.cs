/*
 * Replaces a callout's list of service ids, serialized with the keys "id" and "service_ids" as an
 * offline object.
 */
using System.Collections.Generic;
using ValnoRo.Core.Unit.OfflineData.Models;
using ValnoRo.Core.Unit.Orders.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Callouts.DTO
{
    public class EditCalloutData : IOfflineObject
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "service_ids")]
        public List<string> ServiceIds;

        /// <summary>
        /// The list is stored by reference and not copied, so later changes to it show in the
        /// payload.
        /// </summary>
        public EditCalloutData(string id, List<string> serviceIds)
        {
            Id = id;
            ServiceIds = serviceIds;
        }
    }
}
