/*
 * Defines the profile and address shapes that Newtonsoft.Json fills from the snake_case keys named
 * in the JsonProperty attributes. ProfileService stores a Profile under the "Profile" settings
 * key, and its DepartmentId feeds the department service queries.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace ValnoRo.Core.Unit.User.Models
{
	public class Profile
	{
		[JsonProperty("id")]
		public string Id;

		[JsonProperty("name")]
		public string Name;

		[JsonProperty("last_name")]
		public string LastName;

		[JsonProperty("paternal_name")]
		public string PaternalName;

		[JsonProperty("company_id")]
		public string CompanyId;

        [JsonProperty("company_name")]
        public string CompanyName;

        [JsonProperty("department_id")]
		public string DepartmentId;

        [JsonProperty("department_name")]
        public string DepartmentName;

        [JsonProperty("callout_services_category_id")]
		public string CalloutServicesCategoryId;

		[JsonProperty("addresses")]
		public List<UserAddress> Addresses;
	}

    public class UserAddress
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("latitude")]
        public double Lat { get; set; }
        [JsonProperty("longitude")]
        public double Lon { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
