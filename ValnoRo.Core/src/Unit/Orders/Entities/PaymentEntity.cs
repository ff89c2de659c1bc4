/*
 * sqlite-net mapping for the "Payments" table. Each row is one payment with its debit or credit
 * direction, PaymentType and amount. It also holds the department, user and cashbox ids.
 * CreationDate and LastUpdated are long values, like the order timestamps.
 */
using welbeTra.Core.Units.Payments.Models;
using ValnoRo.Core.Unit.Database.Models;
using ValnoRo.Core.Unit.Orders.Enums;
using SQLite;

namespace ValnoRo.Core.Unit.Orders.Entities
{
    [Table("Payments")]
    public class PaymentEntity : Entity
    {
        public string Id { get; set; }

        public long CreationDate { get; set; }

        public DebitCreditEnum DebitCredit { get; set; }

        public PaymentType Type { get; set; }

        public string ArticleId { get; set; }

        public double Amount { get; set; }

        public string DepartmentId { get; set; }

        public string UserId { get; set; }

        public string Comment { get; set; }

        public string CashboxId { get; set; }

        public long LastUpdated { get; set; }
    }
}
