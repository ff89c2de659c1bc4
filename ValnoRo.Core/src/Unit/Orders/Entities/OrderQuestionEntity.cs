/*
 * One question and its answer for an order in "OrderQuestions". It is linked by OrderId and has an
 * integer ExtId and an InfoOnly flag.
 */
using ValnoRo.Core.Unit.Database.Models;
using SQLite;

namespace ValnoRo.Core.Unit.Orders.Entities
{
    [Table("OrderQuestions")]
    public class OrderQuestionEntity : Entity
    {
        public string Id { get; set; }

        public string OrderId { get; set; }

        public int ExtId { get; set; }

        public string Question { get; set; }

        public string Answer { get; set; }

        public bool InfoOnly { get; set; }
    }
}
