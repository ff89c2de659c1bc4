/*
 * Async wrapper over the single SQLite connection that BaseRepository and DataContextService use
 * for every table. Generic calls take the table from the row type; the string overloads take it
 * from a table name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace ValnoRo.Core.Unit.Database.Interfaces
{
    /// <summary>
    /// The one SQLite connection of the app; failures of most calls come back as
    /// DatabaseOperationException.
    /// </summary>
    public interface ISqliteConnectionService
    {
        AsyncTableQuery<T> Table<T>() where T : new();

        Task CreateTableAsync<T>() where T : new();
        Task CreateTablesAsync(params Type[] types);

        Task<int> InsertOrReplaceAsync<T>(T obj) where T : new();
        Task<int> InsertAllAsync<T>(IEnumerable<T> list) where T : new();

        Task<int> DeleteAsync<T>(T obj) where T : new();
        /// <summary>
        /// Deletes every row that matches the predicate, unlike the overload above, which deletes
        /// one object by its primary key.
        /// </summary>
        Task DeleteAsync<T>(Expression<Func<T, bool>> expression) where T : new();
        Task<int> DeleteAllAsync(string tableName, IEnumerable<int> pkIds);
        /// <summary>
        /// Empties the named table; DataContextService.DestroyDbAsync calls it once per table.
        /// </summary>
        Task<int> DeleteAllAsync(string tableName);

        Task<T> GetAsync<T>(object pk) where T : new();
        Task<T> GetWithPredicateAsync<T>(Expression<Func<T, bool>> expression) where T : new();
        Task<List<T>> GetAll<T>() where T : new();
        Task<List<T>> GetAllWithPredicateAsync<T>(Expression<Func<T, bool>> predicate) where T : new();

        Task<int> UpdateAll<T>(IEnumerable<T> list) where T : new();

        Task<List<T>> QueryAsync<T>(string sql, params object[] args) where T : new();
        Task<List<T>> QueryAsync<T>(string query) where T : new();
        Task<long> ExecuteScalarAsync(string query, params object[] args);
        Task<int> ExecuteAsync(string query, params object[] args);

        /// <summary>
        /// The action receives the synchronous connection and runs inside one transaction.
        /// </summary>
        Task RunInTransactionAsync(Action<SQLiteConnection> transaction);
    }
}
