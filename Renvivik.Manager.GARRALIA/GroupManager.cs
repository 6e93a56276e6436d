/*
 * Ensures a group's universal-logon identity-provider credentials are stored in a product
 * database. CheckAndConfigureUniversalLogon opens a SQL connection and checks that
 * dbo.UniversalLoginSettings exists and whether any row already holds both client ID and secret.
 * Only when the table exists and no row holds both does it fetch the credentials from the API and
 * write them into the table. GetGroups is a plain API read. The private SQL helpers run on a
 * connection the caller has already opened.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvivik.Model.GARRALIA;
using Renvivik.Exception.GARRALIA;
using System.Data.SqlClient;
using System;

namespace Renvivik.Manager.GARRALIA
{
    public class GroupManager
    {
        private readonly APIManager _apiManager;

        private async Task<GroupUniversalLogonModel> GetUniversalLogon(string id)
        {
            var url = "groups/" + id + "/universalLogon";

            var universalLogon = await _apiManager.Get<GroupUniversalLogonModel>(url);

            //Check status is 200
            return universalLogon.Status == 200 ? universalLogon.Value : null;
        }

        private async Task<bool> DoesUniversalLogonTableExist(DatabaseConnectionManager dbConn)
        {
            using (SqlCommand command = new SqlCommand(
                @"
        IF EXISTS (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'UniversalLoginSettings' AND TABLE_SCHEMA = 'dbo')
        BEGIN
	        SELECT 1;
        END
        ELSE
        BEGIN 
	        SELECT 0;
        END;
      ", dbConn.Connection))
            {
                // SELECT 1 or SELECT 0 yields an int, so the cast holds; 1 means the table exists
                // in schema dbo.
                int result = (int)await command.ExecuteScalarAsync();
                return result == 1;
            }
        }

        /// <summary>
        /// True when at least one row has both ID and secret non-blank after trimming; ISNULL makes
        /// NULL count as blank.
        /// </summary>
        private async Task<bool> IsUniversalLogonConfiguredInDatabase(DatabaseConnectionManager dbConn)
        {
            using (SqlCommand command = new SqlCommand(
                @"
	        SELECT CASE
		        WHEN EXISTS (
			        SELECT TOP(1) 1 
			        FROM dbo.UniversalLoginSettings u
			        WHERE ISNULL(LTRIM(RTRIM(u.IdentityProviderClientID)), '') <> ''
				        AND ISNULL(LTRIM(RTRIM(u.IdentityProviderClientSecret)), '') <> ''
		        ) THEN 1
		        ELSE 0
	        END;
        ", dbConn.Connection))
            {
                int result = (int)await command.ExecuteScalarAsync();
                return result == 1;
            }
        }

        private async Task<bool> ConfigureUniversalLogon(string id, DatabaseConnectionManager dbConn)
        {
            var universalLogon = await GetUniversalLogon(id);

            // A non-200 Status from the API gives null, which is reported here as GroupException
            // rather than as a false result.
            if (universalLogon == null)
            {
                throw new GroupException("Universal logon not found");
            }

            // The UPDATE has no WHERE clause, so every row receives the same credentials; with an
            // empty table no row changes and the method returns false.
            using (SqlCommand command = new SqlCommand(
                @"
        UPDATE dbo.UniversalLoginSettings
                    SET IdentityProviderClientID = @ClientID,
                        IdentityProviderClientSecret = @ClientSecret
      ", dbConn.Connection))
            {
                // Credentials are passed as parameters rather than written into the SQL text.
                command.Parameters.AddWithValue("@ClientID", universalLogon.UniversalLogonClientId);
                command.Parameters.AddWithValue("@ClientSecret", universalLogon.UniversalLogonClientSecret);

                int rowsAffected = await command.ExecuteNonQueryAsync();

                return rowsAffected > 0;
            }
        }

        public async Task<List<GroupModel>> GetGroups()
        {
            var groups = await _apiManager.Get<GroupModel>("groups");

            //Check status is 200
            return groups.Status == 200 ? groups.Values : null;
        }

        /// <summary>
        /// Returns false when the table is missing or the update changed no rows. Returns true when
        /// credentials were already present or were just written. Throws GroupException when
        /// dbPatcher is null or the API returns no logon for groupId.
        /// </summary>
        public async Task<bool> CheckAndConfigureUniversalLogon(string groupId, ProductModel dbPatcher, bool dB2CloudFlag = false, string sqlUsername = null, string sqlPassword = null)
        {
            if (dbPatcher == null)
            {
                throw new GroupException("DBPatcher not set");
            }

            // The using block disposes the connection manager on every return path, including when
            // an exception is thrown.
            using (var dbConn = new DatabaseConnectionManager(dbPatcher, dB2CloudFlag, sqlUsername, sqlPassword))
            {
                await dbConn.Connection.OpenAsync();

                bool databaseTableExists = await DoesUniversalLogonTableExist(dbConn);

                if (!databaseTableExists)
                {
                    // If table doesn't exist, do nothing
                    return false;
                }

                // Check if IDP config exists in database
                bool configExists = await IsUniversalLogonConfiguredInDatabase(dbConn);

                // If idp config already exists in database, do nothing
                if (configExists)
                {
                    return true;
                }

                // Config doesn't exist, so configure it
                return await ConfigureUniversalLogon(groupId, dbConn);

            }

        }

        #region Constructors
        public GroupManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }

        #endregion
    }
}
