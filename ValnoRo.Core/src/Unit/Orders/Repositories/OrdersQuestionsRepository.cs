/*
 * Binds the generic base repository to OrderQuestionEntity rows over the injected SQLite
 * connection, adding no members of its own.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.Repository;
using ValnoRo.Core.Unit.Orders.Entities;

namespace ValnoRo.Core.Unit.Orders.Repositories
{
    internal class OrdersQuestionsRepository : BaseRepository<OrderQuestionEntity>
    {
        public OrdersQuestionsRepository(ISqliteConnectionService connection) : base(connection)
        {
        }
    }
}
