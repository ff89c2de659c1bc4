using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;

namespace ValnoRo.Core.Unit.Database.Repository
{
    /// <summary>
    /// Operations on the table of one row type, run through the shared connection wrapper; each
    /// unit's repository only fixes the row type.
    /// </summary>
    public abstract class BaseRepository<T> where T : new()
    {
        private readonly ISqliteConnectionService _connection;

        protected BaseRepository(ISqliteConnectionService connection)
        {
            _connection = connection;
        }

        public Task<List<T>> GetAll()
        {
            return _connection.GetAll<T>();
        }

        public Task<List<T>> GetAll(Expression<Func<T, bool>> predicate)
        {
            return _connection.GetAllWithPredicateAsync(predicate);
        }

        /// <summary>
        /// First row matching the predicate, or null when none does.
        /// </summary>
        public Task<T> Get(Expression<Func<T, bool>> predicate)
        {
            return _connection.GetWithPredicateAsync(predicate);
        }

        public Task<int> InsertOrReplaceAsync(T obj)
        {
            return _connection.InsertOrReplaceAsync(obj);
        }

        public Task<int> InsertAllAsync(IEnumerable<T> list)
        {
            return _connection.InsertAllAsync(list);
        }

        /// <summary>
        /// Rows are matched on their primary key, so they must have been read from the table.
        /// </summary>
        public Task<int> UpdateAll(IEnumerable<T> list)
        {
            return _connection.UpdateAll(list);
        }

        public Task DeleteAsync(Expression<Func<T, bool>> predicate)
        {
            return _connection.DeleteAsync(predicate);
        }

        public Task<int> ExecuteAsync(string query, params object[] args)
        {
            return _connection.ExecuteAsync(query, args);
        }

        public Task<long> ExecuteScalarAsync(string query, params object[] args)
        {
            return _connection.ExecuteScalarAsync(query, args);
        }

        /// <summary>
        /// Same scalar query, with the value converted to the requested type.
        /// </summary>
        public async Task<TResult> ExecuteScalarAsync<TResult>(string query, params object[] args)
        {
            var value = await _connection.ExecuteScalarAsync(query, args);
            return (TResult)Convert.ChangeType(value, typeof(TResult));
        }
    }
}
