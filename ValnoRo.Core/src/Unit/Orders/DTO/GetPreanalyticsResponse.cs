/*
 * Reads a reply's "questions" and "tubes" arrays into lists; either list stays null when its key
 * is absent.
 */
using ValnoRo.Core.Unit.Orders.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Orders.DTO
{
    public class GetPreanalyticsResponse
    {
        [JsonProperty(PropertyName = "questions")]
        public List<PreanalyticQuestion> Questions { get; set; }

        [JsonProperty(PropertyName = "tubes")]
        public List<PreanalyticTube> Tubes { get; set; }
    }
}
