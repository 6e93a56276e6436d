/*
 * Holds SQL Server connection settings and turns them into a connection string that uses either
 * Windows integrated authentication or a SQL login, chosen by db2CloudFlag. Both constructors
 * apply defaults first. The constructor taking server and database then assigns them and validates
 * at once, throwing DatabaseException on bad input. All settings have private setters and are set
 * only during construction.
 */
using System.Data.SqlClient;
using Renvivik.Utilities.GARRALIA;
using Renvivik.Exception.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{

    public class SqlParameters
    {

        public int CommandTimeOut { get; private set; }
        public bool DatabasePoolEnableFlag { get; private set; }
        public int DatabasePoolSizeMax { get; private set; }
        public int DatabasePoolSizeMin { get; private set; }
        public string DatabaseServer { get; private set; }
        public string Database { get; private set; }
        public string SQLUsername { get; private set; }
        public string SQLPassword { get; private set; }
        public SqlConnection SqlConnection { get; private set; }

        public string ConstructConnectionString(bool db2CloudFlag = false)
        {
            var sqlConnectionStringBuilder = new SqlConnectionStringBuilder
            {
                DataSource = DatabaseServer,
                InitialCatalog = Database,
                PersistSecurityInfo = true,
                ApplicationName = "GARRALIA Database updater"
            };
            // With pooling on, the defaults from SetDefaults give MinPoolSize 0 and MaxPoolSize
            // 100.
            if (!DatabasePoolEnableFlag)
            {
                sqlConnectionStringBuilder.Pooling = false;
            }
            else
            {
                sqlConnectionStringBuilder.Pooling = true;
                sqlConnectionStringBuilder.MaxPoolSize = DatabasePoolSizeMax;
                sqlConnectionStringBuilder.MinPoolSize = DatabasePoolSizeMin;
            }

            // The string is read before credentials are added, so the integrated-security branch
            // starts from a string with no user or password.
            var connectionString = sqlConnectionStringBuilder.ConnectionString;

            // In cloud mode the builder is read again after UserID and Password are set; otherwise
            // the trusted-connection keywords are appended as raw text rather than set through the
            // builder.
            if (db2CloudFlag)
            {
                sqlConnectionStringBuilder.UserID = SQLUsername;
                sqlConnectionStringBuilder.Password = SQLPassword;
                connectionString = sqlConnectionStringBuilder.ConnectionString;
			}
            else
            {
                connectionString += @";Trusted_Connection=yes;Integrated Security=SSPI";
            }
            return connectionString;
        }

        public void ValidateParameters(bool db2CloudFlag)
        {
            if (StringX.IIsNullOrEmpty(DatabaseServer, true))
            {
                throw new DatabaseException("Invalid database");
            }

            if (StringX.IIsNullOrEmpty(Database, true))
            {
                throw new DatabaseException("Invalid renvivik database");
            }

            if (db2CloudFlag)
            {
                // Credentials are required only in cloud mode; with integrated security they may
                // be null.
                if (StringX.IIsNullOrEmpty(SQLUsername, true) || StringX.IIsNullOrEmpty(SQLPassword, true))
                {
                    throw new DatabaseException("Invalid credentials");
                }
            }
        }

        private void SetDefaults()
        {
            using (var command = new SqlCommand())
            {
                // A throwaway SqlCommand supplies the library's default command timeout, 30
                // seconds, instead of a hard-coded value.
                CommandTimeOut = command.CommandTimeout;
			}
            DatabasePoolEnableFlag = true;
            DatabasePoolSizeMax = 100;
            DatabasePoolSizeMin = 0;
        }

        public SqlParameters()
        {
            SetDefaults();
        }

        public SqlParameters(string databaseServer, string database, string sqlUsername = null, string sqlPassword = null, bool db2CloudFlag = false)
        {
            SetDefaults();

            DatabaseServer = databaseServer;
            Database = database;
            SQLUsername = sqlUsername;
            SQLPassword = sqlPassword;
            ValidateParameters(db2CloudFlag);
        }


    }
}
