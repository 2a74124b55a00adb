// Stand-in for Learun's repository: runs the project's T-SQL on PostgreSQL through Npgsql and Dapper, translated first
// by TSql.ToPostgres. Entities are written to the table of their [Table] attribute, keyed by their [Key] property.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Dapper;
using Learun.Util;
using Npgsql;

namespace Learun.DataBase.Repository
{
    public class Repository : IRepository
    {
        private readonly string connectionString;

        public Repository(string connectionString)
        {
            var builder = new NpgsqlConnectionStringBuilder(connectionString);
            if (string.IsNullOrEmpty(builder.SearchPath)) builder.SearchPath = "dbo,public";
            this.connectionString = builder.ConnectionString;
        }

        private NpgsqlConnection Open()
        {
            var conn = new NpgsqlConnection(connectionString);
            conn.Open();
            return conn;
        }

        public IEnumerable<T> FindList<T>(string strSql) => FindList<T>(strSql, null);

        public IEnumerable<T> FindList<T>(string strSql, object dbParameter)
        {
            using (var conn = Open())
            {
                if (typeof(T) != typeof(object)) return conn.Query<T>(TSql.ToPostgres(strSql), dbParameter).ToList();
                // dynamic rows: PostgreSQL folds the column names to lower case, so their members are read in any case
                return conn.Query<object>(TSql.ToPostgres(strSql), dbParameter).Select(r => (T)(object)new Row((IDictionary<string, object>)r)).ToList();
            }
        }

        /// <summary>A dynamic row whose columns are found whatever the case of the name.</summary>
        private class Row : DynamicObject
        {
            private readonly Dictionary<string, object> values;

            public Row(IDictionary<string, object> row) { values = new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase); }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                values.TryGetValue(binder.Name, out result);
                return true;
            }
        }

        /// <summary>One page of the query, sorted by sidx/sord; pagination.records gets the count of all rows.</summary>
        public IEnumerable<T> FindList<T>(string strSql, object dbParameter, Pagination pagination) =>
            FindList<T>(strSql, dbParameter, pagination, "SELECT COUNT(1) FROM (" + strSql + ") t");

        /// <summary>One page of the query, as above; pagination.records gets the count that countSql gives.</summary>
        public IEnumerable<T> FindList<T>(string strSql, object dbParameter, Pagination pagination, string countSql)
        {
            using (var conn = Open())
            {
                pagination.records = Convert.ToInt32(conn.ExecuteScalar(TSql.ToPostgres(countSql), dbParameter));
                string order = string.IsNullOrWhiteSpace(pagination.sidx) ? "" : " ORDER BY " + pagination.sidx + " " + (pagination.sord ?? "");
                int page = pagination.page > 0 ? pagination.page : 1;
                string limit = pagination.rows > 0 ? " LIMIT " + pagination.rows + " OFFSET " + (page - 1) * pagination.rows : "";
                return conn.Query<T>("SELECT * FROM (" + TSql.ToPostgres(strSql) + ") t" + order + limit, dbParameter).ToList();
            }
        }

        public object FindObject(string strSql) => FindObject(strSql, null);

        public object FindObject(string strSql, object dbParameter)
        {
            using (var conn = Open()) return conn.ExecuteScalar(TSql.ToPostgres(strSql), dbParameter);
        }

        public T FindEntity<T>(object keyValue) where T : class, new()
        {
            var key = Key(typeof(T));
            using (var conn = Open()) return conn.Query<T>("SELECT * FROM " + Table(typeof(T)) + " WHERE " + key.Name + "=@keyValue", new { keyValue }).FirstOrDefault();
        }

        public T FindEntity<T>(Expression<Func<T, bool>> condition) where T : class, new() => FindList(condition).FirstOrDefault();

        /// <summary>The rows of T's table that the condition selects (translated to a WHERE by ExpressionSql).</summary>
        public IEnumerable<T> FindList<T>(Expression<Func<T, bool>> condition) where T : class, new()
        {
            var parameters = new DynamicParameters();
            string where = ExpressionSql.Where(condition.Body, parameters);
            using (var conn = Open()) return conn.Query<T>("SELECT * FROM " + Table(typeof(T)) + " WHERE " + where, parameters).ToList();
        }

        public int ExecuteBySql(string strSql, object dbParameter = null)
        {
            using (var conn = Open()) return conn.Execute(TSql.ToPostgres(strSql), dbParameter);
        }

        public int Insert<T>(T entity) where T : class => Insert(new List<T> { entity });

        public int Insert<T>(List<T> entities) where T : class
        {
            var columns = Columns(typeof(T)).Select(p => p.Name).ToList();
            string sql = "INSERT INTO " + Table(typeof(T)) + " (" + string.Join(",", columns) + ") VALUES (" + string.Join(",", columns.Select(c => "@" + c)) + ")";
            using (var conn = Open()) return conn.Execute(sql, entities);
        }

        public int Update<T>(T entity) where T : class => Update(new List<T> { entity });

        /// <summary>Updates each entity by its key; as in Learun, a property left null is not written.</summary>
        public int Update<T>(List<T> entities) where T : class
        {
            var key = Key(typeof(T));
            int count = 0;
            using (var conn = Open())
            {
                foreach (var entity in entities)
                {
                    var set = Columns(typeof(T)).Where(p => p != key && p.GetValue(entity) != null).Select(p => p.Name + "=@" + p.Name).ToList();
                    if (set.Count == 0) continue;
                    count += conn.Execute("UPDATE " + Table(typeof(T)) + " SET " + string.Join(",", set) + " WHERE " + key.Name + "=@" + key.Name, entity);
                }
            }
            return count;
        }

        private static string Table(Type type) => type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name;

        private static PropertyInfo Key(Type type) => Columns(type).First(p => p.GetCustomAttribute<KeyAttribute>() != null);

        private static IEnumerable<PropertyInfo> Columns(Type type) =>
            type.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetCustomAttribute<NotMappedAttribute>() == null);
    }
}
