/*
 * Display item built from a ServiceView row for a ranged collection. Init copies the id, name and
 * price and formats a PriceInfo label. Equality compares Id alone, and NeedUpdate always returns
 * false.
 */
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Services.DbViews;

namespace ValnoRo.Core.Unit.Services.Models
{
    public class ServicePOCO : RangedCollectionPOCO<ServiceView>
    {
        #region Properties

        public override string Id { get; set; }

        public string Name { get; set; }

        public double Price { get; set; }
        public string PriceInfo { get; set; }

        #endregion

        #region Public methods

        public override void Init(ServiceView t)
        {
            Id = t.Id;
            Name = t.Name;
            Price = t.Price;
            // For Name "X-ray" and Price 150, the label is "X-ray - 150 " followed by the
            // translated "GrnString" text. Price uses default double formatting.
            PriceInfo = $"{Name} - {Price} {Translator.GetText("GrnString")}";
        }

        public override bool NeedUpdate(ServiceView t)
        {
            return false;
        }

        public override bool Equals(ServiceView t)
        {
            return Id == t.Id;
        }

        #endregion
    }
}
