using System;
using System.Data.SqlClient;
using System.Linq;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    /// <summary>
    /// Owns one SqlConnection, which it never opens; callers open it and dispose this manager to
    /// release it.
    /// </summary>
    public class DatabaseConnectionManager : IDisposable
    {
        public SqlConnection Connection { get; private set; }

        public void Dispose()
        {
            Connection.Dispose();
        }

        #region Constructors

        // Connects to the server's master database
        public DatabaseConnectionManager(string databaseServer, string? sqlUsername, string? sqlPassword, bool db2CloudFlag = false)
            : this(databaseServer, null, sqlUsername, sqlPassword, db2CloudFlag)
        {
        }

        public DatabaseConnectionManager(string databaseServer, string? database, string? sqlUsername, string? sqlPassword, bool db2CloudFlag)
        {
            // A null database name falls back to master, so a product with no DatabaseName
            // attribute also lands there.
            var sqlParameters = new SqlParameters(databaseServer, database ?? "master", sqlUsername, sqlPassword, db2CloudFlag);
            Connection = new SqlConnection(sqlParameters.ConstructConnectionString(db2CloudFlag));
        }

        // Connects to the database that the DBPatcher product names
        public DatabaseConnectionManager(ProductModel dbPatcher, bool db2CloudFlag, string? sqlUsername, string? sqlPassword)
            : this(FindAttribute(dbPatcher, "DatabaseServer"), FindAttribute(dbPatcher, "DatabaseName"), sqlUsername, sqlPassword, db2CloudFlag)
        {
        }

        /// <summary>
        /// Matches the attribute code exactly and returns null when the product lacks that
        /// attribute.
        /// </summary>
        private static string? FindAttribute(ProductModel product, string code)
        {
            return product.ProductAttributes.FirstOrDefault(pa => pa.LookupAttribute?.Code == code)?.AttributeValue;
        }

        #endregion
    }
}
