/*
 * A flat service row for ordering. Besides its own Id it holds a separate ServiceId, together with
 * the code, name, price, working days, remark, both flags and the PLU.
 */
namespace ValnoRo.Core.Unit.Services.DbViews
{
    public class DepartmentOrderServiceView
    {
        public string Id { get; set; }
        
        public string ServiceId { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public double Price { get; set; }

        public int WorkingDays { get; set; }
        
        public string Remark { get; set; }
        
        public bool Questions { get; set; }
        
        public bool IsDiscountAllowed { get; set; }
        
        public int Plu { get; set; }
    }
}
