/*
 * Exposes the DataContext model through IQueryContext as query and raw SQL methods. Callers get
 * IQueryable sources instead of DbSets and run commands on the same connection.
 */
using System;
using System.Linq;
using Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Infrastructure.DataAccessManager.EFCore.Contexts
{

    public class QueryContext : DataContext, IQueryContext
    {
        public QueryContext(DbContextOptions<DataContext> options) : base(options)
        {
        }
        /// <summary>
        /// Returns the DbSet typed as IQueryable, so these callers cannot Add or Remove through it.
        /// </summary>
        public IQueryable<T> Set<T>() where T : class
        {
            return base.Set<T>();
        }
        /// <summary>
        /// Placeholders such as {0} become DbParameters. Text joined into sql is sent to the server
        /// as it stands.
        /// </summary>
        public IQueryable<T> FromSql<T>(string sql, params object[] parameters) where T : class
        {
            return base.Set<T>().FromSqlRaw(sql, parameters);

        }
        /// <summary>
        /// Runs at once, outside SaveChanges, and returns the affected row count.
        /// </summary>
        public int ExecuteSql(string sql, params object[] parameters)
        {
            return this.Database.ExecuteSqlRaw(sql, parameters);
        }

        public IQueryable<T> FromSqlInterpolated<T>(FormattableString sql) where T : class =>
              base.Set<T>().FromSqlInterpolated(sql);

    }
}
