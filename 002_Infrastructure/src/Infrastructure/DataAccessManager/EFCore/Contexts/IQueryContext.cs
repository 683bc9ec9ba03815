/*
 * Read-side data access contract that exposes queryable entity sets and raw SQL.
 */
using System;
using System.Linq;

namespace Infrastructure.DataAccessManager.EFCore.Contexts
{
    public interface IQueryContext
    {
        IQueryable<T> Set<T>() where T : class;
        IQueryable<T> FromSql<T>(string sql, params object[] parameters) where T : class;
        IQueryable<T> FromSqlInterpolated<T>(FormattableString sql) where T : class;
        /// <summary>
        /// Runs a statement directly and returns an int instead of a query.
        /// </summary>
        int ExecuteSql(string sql, params object[] parameters);
    }
}
