/*
 * Copies id, name, price and code of a service view once into a plain autocomplete entry for
 * orders; later changes raise no notifications.
 */
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Autocomplete.Models
{
    public class OrderServiceAutocompleteItem
    {
        public OrderServiceAutocompleteItem(ServiceView service)
        {
            Id = service.Id;
            Name = service.Name;
            Price = service.Price;
            Code = service.Code;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
        public string Code { get; set; }
    }
}
