/*
 * Carries one callout id together with a list of callout service ids.
 */
using System.Collections.Generic;

namespace ValnoRo.Core.Unit.Autocomplete.AutocompleteParameters
{
    public class AutocompleteCalloutServicesParameter
    {
        public string CalloutId { get; set; }
        public List<string> CalloutServiceIds { get; set; }
    }
}
