/*
 * Wraps one sqlite-net SQLiteAsyncConnection opened on a fixed database file whose path comes from
 * the platform connection service. Most operations go through an ErrorWrapper overload, which
 * rethrows any failure as DatabaseOperationException with the original as the inner exception.
 * Table and ExecuteScalarAsync return the library calls directly. The predicate DeleteAsync gets
 * its wrapping through RunInTransactionAsync. Bulk insert and update split the input into batches
 * of 999 and add up the row counts from each batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Extensions;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Database.PlatformInterfaces;
using ValnoRo.Core.Unit.Database.Exceptions;
using OSBB.DataAccess.Repositories;
using SQLite;

namespace ValnoRo.Core.Unit.Database.Repository
{
    class SqliteConnectionWrapperService : ISqliteConnectionService
    {
        private readonly SQLiteAsyncConnection _connection;
        private readonly string databaseName = "nurce.db";

        public SqliteConnectionWrapperService(IDatabaseConnectionService databasePlatformService)
        {
            // The platform service turns the fixed file name into a connection path. The
            // connection then takes its file name, open flags and DateTime-as-ticks setting from
            // this config.
            var config = new SqLiteConfig(databasePlatformService.GetConnection(databaseName), true);
            _connection = new SQLiteAsyncConnection(config.DatabaseName, config.OpenFlags, config.StoreDateTimeAsTicks);
        }

        /// <summary>
        /// Returns the library's query builder as it is, so errors raised when the query runs are
        /// not converted to DatabaseOperationException.
        /// </summary>
        public AsyncTableQuery<T> Table<T>() where T : new()
        {
            return _connection.Table<T>();
        }

        public Task CreateTableAsync<T>() where T : new()
        {
            return ErrorWrapperTask(() => _connection.CreateTableAsync<T>());
        }

        public Task CreateTablesAsync(params Type[] types)
        {
            return ErrorWrapperTask(() => _connection.CreateTablesAsync(CreateFlags.None, types));
        }

        public Task<int> InsertOrReplaceAsync<T>(T obj) where T : new()
        {
            return ErrorWrapper(() => _connection.InsertOrReplaceAsync(obj));
        }

        public Task<int> InsertAllAsync<T>(IEnumerable<T> list) where T : new()
        {
            return ErrorWrapper(async () =>
            {
                // Each batch of up to 999 items is a separate InsertAllAsync call. The calls are
                // all started and then awaited together with Task.WhenAll, and the result is the
                // total number of rows inserted. Example: 2500 items → batches of 999, 999 and
                // 502.
                var batchList = list.Batch(999);
                var result = await Task.WhenAll(batchList.Select(x => _connection.InsertAllAsync(x)));
                return result.Sum();
            });
        }

        public Task<int> DeleteAsync<T>(T obj) where T : new()
        {
            return ErrorWrapper(() => _connection.DeleteAsync(obj));
        }

        /// <summary>
        /// Runs the predicate delete on the synchronous connection inside a transaction, and
        /// RunInTransactionAsync supplies the error wrapping.
        /// </summary>
        public Task DeleteAsync<T>(Expression<Func<T, bool>> expression) where T : new()
        {
            return RunInTransactionAsync(connection => connection.Table<T>().Delete(expression));
        }

        public Task<int> DeleteAllAsync(string tableName, IEnumerable<int> pkIds)
        {
            // The table name and key list are written straight into the SQL text, with the integer
            // keys joined by commas, e.g. three keys give IN (1,2,3).
            return ErrorWrapper(() => _connection.ExecuteAsync($"DELETE FROM {tableName} WHERE DBId IN ({string.Join(",", pkIds)})"));
        }

        public Task<int> DeleteAllAsync(string tableName)
        {
            return ErrorWrapper(() => _connection.ExecuteAsync($"delete from {tableName}"));
        }

        public Task<T> GetAsync<T>(object pk) where T : new()
        {
            return ErrorWrapper(() => _connection.GetAsync<T>(pk));
        }

        public Task<T> GetWithPredicateAsync<T>(Expression<Func<T, bool>> expression) where T : new()
        {
            // Returns the first matching row, or default(T) when no row matches.
            return ErrorWrapper(() => _connection.Table<T>().Where(expression).FirstOrDefaultAsync());
        }

        public Task<List<T>> GetAll<T>() where T : new()
        {
            return ErrorWrapper(() => _connection.Table<T>().ToListAsync());
        }

        public Task<int> UpdateAll<T>(IEnumerable<T> list) where T : new()
        {
            return ErrorWrapper(async () =>
            {
                var batchList = list.Batch(999);
                // Batches and sums row counts the same way as InsertAllAsync, but updates the
                // rows.
                var result = await Task.WhenAll(batchList.Select(x => _connection.UpdateAllAsync(x)));
                return result.Sum();
            });
        }

        public Task<List<T>> GetAllWithPredicateAsync<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return ErrorWrapper(() => _connection.Table<T>().Where(predicate).ToListAsync());
        }

        public Task<List<T>> QueryAsync<T>(string sql, params object[] args) where T : new()
        {
            return ErrorWrapper(() => _connection.QueryAsync<T>(sql, args));
        }

        public Task<long> ExecuteScalarAsync(string query, params object[] args)
        {
            return _connection.ExecuteScalarAsync<long>(query, args);
        }

        public Task<int> ExecuteAsync(string query, params object[] args)
        {
            return ErrorWrapper(() => _connection.ExecuteAsync(query, args));
        }

        public Task<List<T>> QueryAsync<T>(string query) where T : new()
        {
            return ErrorWrapper(() => _connection.QueryAsync<T>(query));
        }

        public Task RunInTransactionAsync(Action<SQLiteConnection> transaction)
        {
            return ErrorWrapperTask(() => _connection.RunInTransactionAsync(transaction));
        }

        /// <summary>
        /// Used for operations with no result. An exception from the awaited task, or one thrown
        /// directly by action, is rethrown as DatabaseOperationException.
        /// </summary>
        private async Task ErrorWrapperTask(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception exception)
            {
                throw new DatabaseOperationException(exception);
            }
        }

        /// <summary>
        /// Overload for row-count results. C# picks it over the generic overloads when the lambda
        /// returns Task&lt;int&gt;, because a non-generic method wins a tie.
        /// </summary>
        private async Task<int> ErrorWrapper(Func<Task<int>> action)
        {
            try
            {
                return await action();
            }
            catch (Exception exception)
            {
                throw new DatabaseOperationException(exception);
            }
        }

        private async Task<T> ErrorWrapper<T>(Func<Task<T>> action) where T : new()
        {
            try
            {
                return await action();
            }
            catch (Exception exception)
            {
                throw new DatabaseOperationException(exception);
            }
        }

        /// <summary>
        /// Overload for lists. It is chosen over the single-value generic form for list queries
        /// because its parameter type is more specific.
        /// </summary>
        private async Task<List<T>> ErrorWrapper<T>(Func<Task<List<T>>> action) where T : new()
        {
            try
            {
                return await action();
            }
            catch (Exception exception)
            {
                throw new DatabaseOperationException(exception);
            }
        }
    }
}
