/*
 * Carries an organisation's id and new backup and working paths, and either path may be null.
 * Newtonsoft.Json writes it with camel-case names, so BackupPath becomes "backupPath".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Renvivik.Model.GARRALIA
{
	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class OrganisationUpdateModel
	{
		public OrganisationUpdateModel(string id, string? backupPath, string? workingPath) => (Id, BackupPath, WorkingPath) = (id, backupPath, workingPath);

		public string Id { get; private set; }
		public string? BackupPath { get; private set; }
		public string? WorkingPath { get; private set; }
	}
}
