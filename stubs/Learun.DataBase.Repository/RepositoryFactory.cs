// Stand-in for Learun.DataBase.Repository.RepositoryFactory: every connection name maps, through settings, to one
// local PostgreSQL database (SQL Server can't be had here).
using System;
using System.Configuration;

namespace Learun.DataBase.Repository
{
    public class RepositoryFactory
    {
        public const string DefaultConnection = "Host=127.0.0.1;Port=5432;Database=talberen;Username=postgres;Password=postgres";

        /// <summary>The connection string of a connection name: the setting TALBEREN_DB, the connection string of that name, or the local database.</summary>
        public static string ConnectionString(string connName)
        {
            return Environment.GetEnvironmentVariable("TALBEREN_DB")
                ?? ConfigurationManager.ConnectionStrings[connName]?.ConnectionString
                ?? DefaultConnection;
        }

        public IRepository BaseRepository(string connString = null)
        {
            return new Repository(ConnectionString(connString ?? "BaseDb"));
        }
    }
}
