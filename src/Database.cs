using Dapper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace Core
{
    /// <summary>
    /// Basic methods to work with the configured database.
    /// </summary>
    public class Database : IDisposable
    {
        /// <summary>
        /// Database connection.
        /// </summary>
        protected readonly DbConnection DbConnection;

        /// <summary>
        /// Both the app setting and the named connection string must exist; otherwise
        /// _connectionSettings is null and the constructor throws a NullReferenceException.
        /// </summary>
        readonly ConnectionStringSettings _connectionSettings = ConfigurationManager.ConnectionStrings[ConfigurationManager.AppSettings["ConnStrName"]];

        /// <summary>
        /// Creates new instance of <see cref="Database"/>.
        /// </summary>
        public Database()
        {
            // The provider invariant name comes from configuration, so the same code can run
            // against whichever ADO.NET provider is registered.
            var factory = DbProviderFactories.GetFactory(_connectionSettings.ProviderName);

            DbConnection = factory.CreateConnection();

            if (DbConnection != null)
                DbConnection.ConnectionString = _connectionSettings.ConnectionString;
            else
                throw new Exception("Error while creating connetion to DB");
        }

        /// <summary>
        /// Closing DB connection.
        /// </summary>
        public void Dispose()
        {
            DbConnection.Dispose();
        }
        /// <summary>
        /// Executes query with SQL_CALC_FOUND_ROWS core. (Query must contain SQL_CALC_FOUND_ROWS true - custom select count(*))
        /// </summary>
        /// <typeparam name="T">Query type.</typeparam>
        /// <param name="sql">Query with SQL_CALC_FOUND_ROWS core.</param>
        /// <param name="param">Parameters.</param>
        /// <param name="totals">Count of query with SQL_CALC_FOUND_ROWS core rows.</param>
        public IEnumerable<T> Query<T>(string sql, object param, out long totals)
        {
            IEnumerable<T> result;

            // The using disposes the shared connection, so each Database instance supports only
            // one query; a second call fails on a disposed connection.
            using (DbConnection)
            {
                DbConnection.Open();

                // FOUND_ROWS() is appended directly, so the caller's SQL must end with its own
                // semicolon and contain SQL_CALC_FOUND_ROWS for the total to be meaningful.
                using (var sqlResults = DbConnection.QueryMultiple(sql + "select FOUND_ROWS();", param: param))
                {

                    // The rows must be read before the count, because QueryMultiple result sets
                    // can only be consumed in order.
                    result = sqlResults.Read<T>();
                    // Single() throws unless the count query returns exactly one row.
                    totals = sqlResults.Read<long>().Single();
                }

                DbConnection.Close();
            }

            return result;
        }
        /// <summary>
        /// Executes DB query.
        /// </summary>
        /// <typeparam name="T">Query type.</typeparam>
        /// <param name="sql">Sql query.</param>
        /// <param name="param">Parameters.</param>
        public IEnumerable<T> Query<T>(string sql, Object param)
        {
            IEnumerable<T> result;
            using (DbConnection)
            {
                DbConnection.Open();

                // buffered: true loads every row into memory now, which is required because the
                // connection is closed before the results are used.
                result = DbConnection.Query<T>(sql, param, buffered: true);

                DbConnection.Close();
            }

            return result;
        }
        /// <summary>
        /// Executes DB query.
        /// </summary>
        /// <param name="sql">Sql query.</param>
        /// <param name="param">Parameters.</param>
        public int Execute(string sql, Object param)
        {
            int result;

            using (DbConnection)
            {
                DbConnection.Open();

                result = DbConnection.Execute(sql, param);

                DbConnection.Close();
            }

            return result;
        }

        /// <summary>
        /// Executes DB query asynchronously.
        /// </summary>
        /// <param name="sql">Sql query.</param>
        /// <param name="param">Parameters.</param>
        public async Task<int> ExecuteAsync(string sql, Object param)
        {
            int result;

            using (DbConnection)
            {
                DbConnection.Open();

                result = await DbConnection.ExecuteAsync(sql, param);

                DbConnection.Close();
            }

            return result;
        }
    }
}
