// Stand-in for Learun.DataBase.Repository.IRepository: the queries and writes the project calls.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Learun.Util;

namespace Learun.DataBase.Repository
{
    /// <summary>
    /// Declares the SQL and lambda-condition queries, scalar reads, key lookups, and single or list
    /// inserts and updates that the project calls.
    /// </summary>
    public interface IRepository
    {
        IEnumerable<T> FindList<T>(string strSql);
        IEnumerable<T> FindList<T>(string strSql, object dbParameter);
        IEnumerable<T> FindList<T>(string strSql, object dbParameter, Pagination pagination);
        IEnumerable<T> FindList<T>(string strSql, object dbParameter, Pagination pagination, string countSql);
        object FindObject(string strSql);
        object FindObject(string strSql, object dbParameter);
        /// <summary>The row of T's table whose [Key] is keyValue.</summary>
        T FindEntity<T>(object keyValue) where T : class, new();
        T FindEntity<T>(Expression<Func<T, bool>> condition) where T : class, new();
        IEnumerable<T> FindList<T>(Expression<Func<T, bool>> condition) where T : class, new();
        int ExecuteBySql(string strSql, object dbParameter = null);
        int Insert<T>(T entity) where T : class;
        int Insert<T>(List<T> entities) where T : class;
        int Update<T>(T entity) where T : class;
        int Update<T>(List<T> entities) where T : class;
    }
}
